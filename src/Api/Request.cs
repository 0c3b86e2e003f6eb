/*
 * Posts a command to a remote endpoint. Each method wraps cmd and param via Param.requestParam,
 * serializes the result and sends it with a new HttpClient; the methods differ in how the body and
 * reply are encrypted. requestSynth uses AES, request and requestWorks use DES, and
 * requestAdvertisement sends plain JSON. The first three derive their key from the URL's c= value,
 * so their URLs must carry one.
 */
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
            JObject body = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient(new HttpClientHandler
            {
                Proxy = null
            });
            string json = JsonConvert.SerializeObject(body);
            // Takes the text between the first "c=" and the next '&', so ".../c=1003&v=..." gives
            // "1003". A URL with no "c=" leaves only one part after Split, so index 1 throws.
            string code = requestUrl.Replace("c=", "|").Split('|')[1].Split('&')[0];
            string machineId = APP.MachineId;
            string aeskey = "";
            // Picks every fourth character starting at index 0. A machine id "ABCDEFGH" gives
            // "AE", so for code 1003 the full key would be "winp1003AE".
            for (int i = 0; i < machineId.Length; i += 4)
            {
                aeskey = aeskey + machineId[i]; // 跳4
            }
            StringContent content = new StringContent(AesUtil.Encrypt(json, "winp" + code + aeskey), System.Text.Encoding.UTF8, "application/json");
            JObject response = JObject.Parse(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync());
            // A reply without a "code" field is treated as success and goes on to decryption. Only
            // a present, non-"200" code shows the server's message and yields null.
            if (response.ContainsKey("code") && "200" != response["code"].ToString())
            {
                MessageBox.Show(response["message"].ToString());
                return null;
            }
            return JObject.Parse(AesUtil.Decrypt(response["data"].ToString(), "winp" + code + aeskey));
        }

        public static async Task<JObject> request(string requestUrl, string cmd, JObject param)
        {
            JObject body = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient(new HttpClientHandler
            {
                Proxy = null
            });
            string json = JsonConvert.SerializeObject(body);
            string code = requestUrl.Replace("c=", "|").Split('|')[1].Split('&')[0];
            // Unlike requestWorks, the whole reply body is DES-decrypted here with key
            // "my"+code+"wi", for example "my1030wi" for c=1030.
            StringContent content = new StringContent(DesUtil.Encrypt(json, "my" + code + "wi"), System.Text.Encoding.UTF8, "text/html");
            return JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync(), "my" + code + "wi"));
        }

        public static async Task<JObject> requestWorks(string requestUrl, string cmd, JObject param)
        {
            JObject body = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient();
            string json = JsonConvert.SerializeObject(body);
            string key = "my" + requestUrl.Replace("c=", "|").Split('|')[1].Split('&')[0] + "wi";
            StringContent content = new StringContent(DesUtil.Encrypt(json, key), System.Text.Encoding.UTF8, "application/json");
            // The reply here is JSON whose "data" field holds the DES-encrypted payload, so that
            // field is decrypted rather than the whole body.
            return JsonConvert.DeserializeObject<JObject>(DesUtil.Decrypt(JObject.Parse(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync())["data"].ToString(), key));
        }

        public static async Task<JObject> requestAdvertisement(string requestUrl, string cmd, JObject param)
        {
            JObject body = Param.requestParam(cmd, param);
            HttpClient httpClient = new HttpClient();
            StringContent content = new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");
            JObject response = JObject.Parse(await (await httpClient.PostAsync(requestUrl, content)).Content.ReadAsStringAsync());
            response["message"].ToString();
            return null;
        }
    }
}
