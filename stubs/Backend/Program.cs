// Stand-in for the program's backend, which cannot be had: a small HTTP server on 127.0.0.1 that
// answers the commands the jobs send to rtt/api.php. Bodies both ways are DES (ECB, PKCS7, base64)
// under the key "my" + c + "wi", as the program's Request.request does. It is a billing and sign-in
// service, so it answers unpaid: no request makes anyone a member and no order is ever paid.
// Usage: Backend.exe [port, default 8765] [version that GrayControl names]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Program
    {
        // 机器码 → 在该机器上登录的用户id
        private static readonly ConcurrentDictionary<string, string> SignedIn = new ConcurrentDictionary<string, string>();
        private static int _lastOrder;
        private static string _prefix;
        private static string _version;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            _version = args.Length > 1 ? args[1] : null;
            _prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(_prefix);
            listener.Start();
            Console.WriteLine("backend stand-in listening on " + _prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            try
            {
                string c = context.Request.QueryString["c"];
                string key = "my" + c + "wi";
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject request = JObject.Parse(Des(body, key, false));
                JObject answer = Answer(c, context.Request.QueryString["d"] ?? "", context.Request.QueryString["v"], request["param"] as JObject);
                Reply(context, 200, Des(answer.ToString(Formatting.None), key, true));
            }
            catch (Exception ex)
            {
                Reply(context, 400, ex.Message);
            }
        }

        private static JObject Answer(string c, string machine, string version, JObject param)
        {
            switch (c)
            {
                case "1042": // GetPaymentInfo
                    SignedIn.TryGetValue(machine, out string userid);
                    return new JObject
                    {
                        { "status", "0" }, { "userid", userid ?? "" }, { "vipStatus", "0" }, { "isinsvip", "0" },
                        { "vipendtime", "" }, { "svipendtime", "" }
                    };
                case "1009": // ThirdPartyLogin
                    SignedIn[machine] = "wx_" + param?["authunionid"];
                    return new JObject { { "status", "0" }, { "userid", SignedIn[machine] } };
                case "1070": // CouponInfo，当天有效
                    JObject coupon = new JObject
                    {
                        { "endtime", DateTime.Today.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss") },
                        { "price", "20.00" }, { "desc", "今日限时优惠券" }
                    };
                    return new JObject { { "status", "0" }, { "coupo", new JArray(coupon) } };
                case "1084": // WXPayWin
                    return new JObject { { "status", "0" }, { "code_url", OrderLink("wx") } };
                case "1085": // AliPayQRcode
                    return new JObject { { "code", "10000" }, { "qr_code", OrderLink("ali") } };
                case "1078": // VideoParse：去不了水印，原样交回链接
                    return new JObject { { "code", 200 }, { "data", new JObject { { "url", param?["url"] }, { "time", DateTime.Now.ToString("yyyyMMddHHmmss") } } } };
                case "1017": // GrayControl
                    return new JObject { { "status", "0" }, { "version", _version ?? version } };
                default:
                    return new JObject { { "status", "1" }, { "message", "不支持的命令 " + c } };
            }
        }

        // 每次一个新订单，永远不会支付
        private static string OrderLink(string way)
        {
            return _prefix + "pay/" + way + "/order" + Interlocked.Increment(ref _lastOrder);
        }

        private static string Des(string text, string key, bool encrypt)
        {
            using (DES des = DES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                des.Key = Encoding.UTF8.GetBytes(key);
                ICryptoTransform transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
                byte[] input = encrypt ? Encoding.UTF8.GetBytes(text) : Convert.FromBase64String(text);
                byte[] output = transform.TransformFinalBlock(input, 0, input.Length);
                return encrypt ? Convert.ToBase64String(output) : Encoding.UTF8.GetString(output);
            }
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
