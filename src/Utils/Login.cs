/*
 * Helpers for an OAuth-style third-party sign-in. GetOpenid exchanges an authorization code at the
 * token endpoint, and getUserName fetches the profile as raw JSON text. ThirdLogin parses that
 * text, stores name and avatar through UserInfo's encrypted settings, and registers the user with
 * the backend through RequestApi.thirdPartyLogin. A separate helper silences script-error dialogs
 * in a WPF WebBrowser by reflection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using 录音转文字.Api;

namespace 录音转文字.Utils
{
    class Login
    {
        /// <summary>
        /// Resolved once when the class is first used, from the windows open at that moment; it is
        /// null if no MainWindow exists then.
        /// </summary>
        private static MainWindow mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        private const string appid = "YOUR_WECHAT_APPID";
        private const string secret = "YOUR_WECHAT_SECRET";

        //根据微信code获取openid
        public static async Task<JObject> GetOpenid(string code)
        {

            HttpClient client = new HttpClient();
            // The code value is appended as is, without URL encoding.
            string url = $"{Common.APP.BaseUrl_wxApi}/sns/oauth2/access_token?appid=YOUR_WECHAT_APPID&secret=YOUR_WECHAT_SECRET&code="+code+ "&grant_type=authorization_code";                       
            // 发送GET请求
            HttpResponseMessage response = await client.GetAsync(url);
            // Any response body, success or error, is parsed as JSON; a body that is not JSON
            // makes JObject.Parse throw.
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }
        public async static Task<string> getUserName(string openid, string access_token)
        {
            HttpClient client = new HttpClient();
            string url = $"{Common.APP.BaseUrl_wxApi}/sns/userinfo?access_token=" + access_token+ "&openid="+openid;
            // 发送GET请求
            HttpResponseMessage response = await client.GetAsync(url);
            // Returns the raw profile text unparsed; ThirdLogin does the parsing.
            return  response.Content.ReadAsStringAsync().Result;
        }

        //第三方登录
        public static async Task<JObject> ThirdLogin(string result)
        {
            // Every field read below must be present, or the indexer gives null and ToString
            // throws. Because nickname and headimgurl are saved first, a missing later field such
            // as unionid throws after those settings are already written.
            JObject jsonObj = JObject.Parse(result);
             UserInfo.UpdateSettingString("userName", jsonObj["nickname"].ToString());
             UserInfo.UpdateSettingString("userImage", jsonObj["headimgurl"].ToString());
             // localUserImage also starts out as the remote avatar URL.
             UserInfo.UpdateSettingString("localUserImage", jsonObj["headimgurl"].ToString());
             JObject jsonObject = new JObject
             {
                 { "name", jsonObj["nickname"].ToString()},
                 { "photo", jsonObj["headimgurl"].ToString()},
                 { "sex", jsonObj["sex"].ToString()},
                 { "authtype", "weixin" },
                 { "city", jsonObj["city"].ToString()},
                 { "province", jsonObj["province"].ToString()},
                 { "authunionid", jsonObj["unionid"].ToString()},
                 { "area", jsonObj["country"].ToString()},
                 { "authpassword", jsonObj["unionid"].ToString()},
                 {"authname", jsonObj["nickname"].ToString()},
             };
            return await RequestApi.thirdPartyLogin(jsonObject);

        }
        //查询用户信息
        public static async Task<JObject> GetUserInfo()
        {
            // Delegates entirely to RequestApi.getPaymentInfo with a null argument.
            return await RequestApi.getPaymentInfo(null);

        }

        //通过反射 解除 js报错
        public static void SuppressScriptErrors(WebBrowser wb, bool Hide)
        {
            // _axIWebBrowser2 is a private field of the WPF WebBrowser holding its ActiveX
            // control, and setting that control's Silent property suppresses script-error dialogs.
            // The null checks return quietly if the field is absent or the control is not created
            // yet.
            System.Reflection.FieldInfo fi = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance |System.Reflection.BindingFlags.NonPublic);
            if (fi == null)
                return;
            Object browser = fi.GetValue(wb);
            if (browser == null)
                return;
            browser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, browser, new object[] { Hide });
        }
    }
}
