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

            string uri = "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APPID&redirect_uri=http%3a%2f%2fwww.voiceapp.example&response_type=code&scope=snsapi_login&state=123456#wechat_redirect";
          
            webBrowser.Navigate(uri);


            webBrowser.Navigated += new NavigatedEventHandler((s, e) => { 
                
                    Login.SuppressScriptErrors(webBrowser, true);
                
            });

            // 当web加载完成
            webBrowser.LoadCompleted += new LoadCompletedEventHandler((sender, args) => {
                string url = webBrowser.Source.ToString(); /*监听链接*/
                String code = DrarozoTools.GetQueryString("code", url);
                if (code != String.Empty)
                {
                    this.Close();
                    Login.GetOpenid(code);
                }
            });
        }

     
    }
}
