using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using 录音转文字.Common;
using 录音转文字.Utils;

namespace 录音转文字.Api
{
    public class Request
    {
        private ICallback _callback;
        public static async Task<JObject> requestSynth(string requestUrl, string cmd, JObject param)
        {
            JObject jObject = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient(new HttpClientHandler
            {
                Proxy = null
            });
            string value = JsonConvert.SerializeObject(jObject);
            string text = requestUrl.Replace("c=", "|").Split('|')[1].Split('&')[0];
            string text2 = APP.MachineId;
            string aeskey = "";
            for (int i = 0; i < text2.Length; i += 4)
            {
                aeskey = aeskey + text2[i]; // 跳4
            }
            StringContent content = new StringContent(AesUtil.Encrypt(value, "winp" + text + aeskey), System.Text.Encoding.UTF8, "application/json");
            JObject jObject2 = JObject.Parse(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync());
            if (jObject2.ContainsKey("code") && "200" != jObject2["code"].ToString())
            {
                MessageBox.Show(jObject2["message"].ToString());
                return null;
            }
            return JObject.Parse(AesUtil.Decrypt(jObject2["data"].ToString(), "winp" + text + aeskey));
        }

        public static async Task<JObject> request(string requestUrl, string cmd, JObject param)
        {
            JObject jObject = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient(new HttpClientHandler
            {
                Proxy = null
            });
            string value = JsonConvert.SerializeObject(jObject);
            string text = requestUrl.Replace("c=", "|").Split('|')[1].Split('&')[0];
            StringContent content = new StringContent(DesUtil.Encrypt(value, "my" + text + "wi"), System.Text.Encoding.UTF8, "text/html");
            return JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync(), "my" + text + "wi"));
        }

        public static async Task<JObject> requestWorks(string requestUrl, string cmd, JObject param)
        {
            JObject jObject = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient();
            string value = JsonConvert.SerializeObject(jObject);
            string text = "my" + requestUrl.Replace("c=", "|").Split('|')[1].Split('&')[0] + "wi";
            StringContent content = new StringContent(DesUtil.Encrypt(value, text), System.Text.Encoding.UTF8, "application/json");
            return JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(JObject.Parse(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync())["data"].ToString(), text));
        }

        public static async Task<JObject> requestAdvertisement(string requestUrl, string cmd, JObject param)
        {
            JObject para = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient();
            StringContent content = new StringContent(JsonConvert.SerializeObject(para), System.Text.Encoding.UTF8, "application/json");
            JObject jObject = JObject.Parse(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync());
            jObject["message"].ToString();
            return null;
        }
    }
}
