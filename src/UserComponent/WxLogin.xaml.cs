/*
 * Logs the user in through the WeChat QR-code web page shown in an embedded browser. After each
 * page loads, the current URL is checked for a "code" query parameter. Once the code appears, the
 * window closes and an async chain exchanges it for an openid and access token, logs in to the
 * backend, and copies five account fields into settings. The main window is then refreshed.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using 录音转文字.Utils;
using static 录音转文字.Utils.DrarozoTools;

namespace 录音转文字.UserComponent
{
    /// <summary>
    /// WxLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WxLogin : Window
    {
        private MainWindow _mainWindow =
              (Application.Current.Windows.Cast<Window>()
        .FirstOrDefault(window => window is MainWindow)) as MainWindow;
        public WxLogin()
        {
            InitializeComponent();

            // The authorization page redirects to redirect_uri with a code query parameter once
            // the user confirms, and LoadCompleted below watches for it.
            string uri = Common.APP.BaseUrl_wxOpen + "/connect/qrconnect?appid=YOUR_WECHAT_APPID&redirect_uri=http%3a%2f%2fwww.voiceapp.example&response_type=code&scope=snsapi_login&state=123456#wechat_redirect";
          
            webBrowser.Navigate(uri);


            webBrowser.Navigated += new NavigatedEventHandler((s, e) => { 
                
                    // Script-error suppression is reapplied after every navigation.
                    Login.SuppressScriptErrors(webBrowser, true);
                
            });

            // 当web加载完成
            webBrowser.LoadCompleted += new LoadCompletedEventHandler(async (sender, args) => {
                string url = webBrowser.Source.ToString(); /*监听链接*/
                // Stays empty until the redirect page loads, so earlier loads do nothing.
                String code = DrarozoTools.GetQueryString("code", url);
                if (code != String.Empty)
                {
                    // The window is closed before the awaited login chain runs, and the chain
                    // continues after closing.
                    this.Close();
                    // code 换 openid，取微信用户信息登录后台，再存用户信息
                    JObject token = await Login.GetOpenid(code);
                    await Login.ThirdLogin(await Login.getUserName(token["openid"].ToString(), token["access_token"].ToString()));
                    JObject json = await Login.GetUserInfo();
                    if (json["status"].ToString().Equals("0"))
                    {
                        // These are the same five keys that VipView.OrderFinish refreshes.
                        foreach (string key in new[] { "userid", "vipendtime", "vipStatus", "svipendtime", "isinsvip" })
                        {
                            UserInfo.UpdateSettingString(key, json[key].ToString());
                        }
                    }
                    _mainWindow.ChangeLoginStatus();
                }
            });
        }

     
    }
}
