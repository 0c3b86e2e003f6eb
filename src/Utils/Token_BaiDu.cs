/*
 * Fetches an OAuth access token with the client-credentials grant from the endpoint under
 * Common.APP.BaseUrl_baiduAip.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace 录音转文字.Utils
{
    public class Token_BaiDu
    {
        public static async Task<string> getBaiDuToken()
        {
            using (var client = new HttpClient())
            {
                // The body is the fixed text "123" sent as JSON; the client id, secret and grant
                // type travel in the query string.
                string jsonStr = "123";
                // 创建POST请求的内容
                HttpContent content = new StringContent(jsonStr, Encoding.UTF8, "application/json");

                // 发送POST请求
                string url = Common.APP.BaseUrl_baiduAip + "/oauth/2.0/token?client_id=YOUR_BAIDU_CLIENT_ID&client_secret=YOUR_BAIDU_CLIENT_SECRET&grant_type=client_credentials";

                HttpResponseMessage response = await client.PostAsync(url, content);

                // 检查响应是否成功
                if (response.IsSuccessStatusCode)
                {

                    // 解析JSON响应
                    JObject json = JObject.Parse(await response.Content.ReadAsStringAsync());

                    // 提取所需的数据
                    string access_token = json["access_token"].ToString();
                    // If the success response has no access_token field, the indexer gives null
                    // and ToString throws before this return.
                    return access_token;

                }
                else
                {
                    // Failures are only logged to the console, and null is returned, so callers
                    // must check for null.
                    Console.WriteLine($"Request failed with status code: {response.StatusCode}");
                    return null;
                }
            }
        }
    }
}
