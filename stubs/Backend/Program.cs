// Stand-in for the program's backend, which cannot be had: a small HTTP server on 127.0.0.1 that
// answers the commands the jobs send to rtt/api.php. Bodies both ways are DES (ECB, PKCS7, base64)
// under the key "my" + c + "wi", as the program's Request.request does. It is a billing and sign-in
// service, so it answers unpaid: no request makes anyone a member and no order is ever paid.
// It also stands in, by path, for the outside services that App.config points at it:
//   /connect/qrconnect              WeChat's QR page: a link 确认登录 back to redirect_uri with a new code
//   /sns/oauth2/access_token        WeChat: a code it issued → access_token and openid, one user per code
//   /sns/userinfo                   WeChat: the user of that token
//   /oauth/2.0/token                Baidu: a new access_token
//   /rest/2.0/ocr/v1/general_basic  Baidu OCR: it cannot read text, so it names the picture's kind and size
//   /windows/app/lyzwz_update.new   the update server: the file named by the third argument, else 404
// Usage: Backend.exe [port, default 8765] [version that GrayControl names] [file the update download serves]
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Main reads the port, version and update file from its arguments and queues each request on
    /// the thread pool. Handle answers the outside-service paths directly and treats every other
    /// path as an encrypted command: query c picks both the DES key and Answer's case, and any
    /// exception becomes a 400 carrying its message. The concurrent tables link the steps: 1009
    /// records a user per machine id for 1042, a code from the QR page works once at access_token
    /// before userinfo knows its token, and OCR needs a token from /oauth/2.0/token. Unlike Baidu's
    /// tokens, these never lapse, whatever expires_in says.
    /// </summary>
    public static class Program
    {
        // 机器码 → 在该机器上登录的用户id
        private static readonly ConcurrentDictionary<string, string> SignedIn = new ConcurrentDictionary<string, string>();
        // 微信：code → 用户，access_token → 用户；百度的 access_token
        private static readonly ConcurrentDictionary<string, JObject> WxCodes = new ConcurrentDictionary<string, JObject>();
        private static readonly ConcurrentDictionary<string, JObject> WxTokens = new ConcurrentDictionary<string, JObject>();
        private static readonly ConcurrentDictionary<string, bool> BaiduTokens = new ConcurrentDictionary<string, bool>();
        private static int _lastOrder;
        private static int _lastWxUser;
        private static string _prefix;
        private static string _version;
        private static string _updateFile;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            _version = args.Length > 1 ? args[1] : null;
            _updateFile = args.Length > 2 ? args[2] : null;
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
                NameValueCollection query = context.Request.QueryString;
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/connect/qrconnect":
                        Reply(context, 200, WxQrPage(query["redirect_uri"], query["state"]));
                        return;
                    case "/sns/oauth2/access_token":
                        Reply(context, 200, WxAccessToken(query["code"]).ToString(Formatting.None));
                        return;
                    case "/sns/userinfo":
                        bool known = WxTokens.TryGetValue(query["access_token"] ?? "", out JObject user) && (string)user["openid"] == query["openid"];
                        Reply(context, 200, (known ? user : new JObject { { "errcode", 40014 }, { "errmsg", "invalid access_token" } }).ToString(Formatting.None));
                        return;
                    case "/oauth/2.0/token":
                        string token = NewId();
                        BaiduTokens[token] = true;
                        Reply(context, 200, new JObject { { "access_token", token }, { "expires_in", 2592000 } }.ToString(Formatting.None));
                        return;
                    case "/rest/2.0/ocr/v1/general_basic":
                        Reply(context, 200, Ocr(query["access_token"], body).ToString(Formatting.None));
                        return;
                    case "/windows/app/lyzwz_update.new":
                        if (_updateFile == null)
                            Reply(context, 404, "没有可下载的更新");
                        else
                            Reply(context, 200, File.ReadAllBytes(_updateFile));
                        return;
                }
                string c = query["c"];
                string key = "my" + c + "wi";
                JObject request = JObject.Parse(Des(body, key, false));
                JObject answer = Answer(c, query["d"] ?? "", query["v"], request["param"] as JObject);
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

        // 微信扫码页：每次一个新 code，对应一个新的微信用户
        private static string WxQrPage(string redirectUri, string state)
        {
            string code = NewId();
            string n = Interlocked.Increment(ref _lastWxUser).ToString();
            WxCodes[code] = new JObject
            {
                { "openid", "o" + NewId() }, { "nickname", "微信用户" + n }, { "sex", 0 }, { "province", "" }, { "city", "" },
                { "country", "" }, { "headimgurl", "" }, { "unionid", "u" + NewId() }
            };
            string link = WebUtility.HtmlEncode(redirectUri + "?code=" + code + "&state=" + Uri.EscapeDataString(state ?? ""));
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>微信登录</title></head><body><a href=\"" + link + "\">确认登录</a></body></html>";
        }

        // code 只能用一次
        private static JObject WxAccessToken(string code)
        {
            if (code == null || !WxCodes.TryRemove(code, out JObject user))
            {
                return new JObject { { "errcode", 40029 }, { "errmsg", "invalid code" } };
            }
            string token = NewId();
            WxTokens[token] = user;
            return new JObject { { "access_token", token }, { "openid", user["openid"] } };
        }

        // 认不出文字：空图片没有结果，其余给出一行图片的格式和大小
        private static JObject Ocr(string token, string body)
        {
            if (token == null || !BaiduTokens.ContainsKey(token))
            {
                return new JObject { { "error_code", 110 }, { "error_msg", "Access token invalid or no longer valid" } };
            }
            string image = body.StartsWith("image=") ? WebUtility.UrlDecode(body.Substring(6)) : "";
            byte[] picture = Convert.FromBase64String(image);
            JArray lines = new JArray();
            if (picture.Length > 0)
            {
                lines.Add(new JObject { { "words", PictureKind(picture) + "，" + picture.Length + " 字节" } });
            }
            return new JObject { { "log_id", DateTime.Now.Ticks }, { "words_result_num", lines.Count }, { "words_result", lines } };
        }

        private static string PictureKind(byte[] picture)
        {
            string head = Encoding.GetEncoding("ISO-8859-1").GetString(picture, 0, Math.Min(4, picture.Length));
            if (head.StartsWith("\u0089PNG", StringComparison.Ordinal)) return "PNG 图片";
            if (head.StartsWith("\u00FF\u00D8\u00FF", StringComparison.Ordinal)) return "JPEG 图片";
            if (head.StartsWith("BM", StringComparison.Ordinal)) return "BMP 图片";
            return "未知格式的图片";
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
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
            Reply(context, status, Encoding.UTF8.GetBytes(text));
        }

        private static void Reply(HttpListenerContext context, int status, byte[] bytes)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
