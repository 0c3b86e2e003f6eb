/*
 * Takes a video link from the text box, sends it to RequestApi.videoParse, and then either copies
 * the returned video url to the clipboard or downloads it as mp4. ClickCopy and ClickExport apply
 * the same login, VIP and empty-link checks, then call Water with "0" to copy or "1" to download.
 * Water shows the main window's loading overlay only while the request is awaited.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using 录音转文字.Api;
using 录音转文字.Utils;

namespace 录音转文字.UserComponent.ToolsComponent
{
    /// <summary>
    /// Watermarkc.xaml 的交互逻辑
    /// </summary>
    public partial class Watermarkc : UserControl
    {
        private string VideoUrl = "";
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public Watermarkc()
        {
            InitializeComponent();
        }
        private void ClickCopy(object sender, RoutedEventArgs e)
        {
            if (UserInfo.GetSettingString("userid") == null || "" == UserInfo.GetSettingString("userid"))
            {
                _mainWindow.ShowLoginPopup(null, null);
                return;
            }

            if (UserInfo.GetSettingString("vipStatus") != "1" && UserInfo.GetSettingString("isinsvip") != "1")
            {
                _mainWindow.ShowVipPopup(null, null);
                return;
            }

            // Only an exactly empty box stops here; text made only of spaces still goes to the
            // request.
            if ("" == text.Text) 
            {
                MessageBox.Show("链接不能为空...");
                return; 
            }

            Water("0");
        }
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (UserInfo.GetSettingString("userid") == null || "" == UserInfo.GetSettingString("userid"))
            {
                _mainWindow.ShowLoginPopup(null, null);
                return;
            }

            if (UserInfo.GetSettingString("vipStatus") != "1" && UserInfo.GetSettingString("isinsvip") != "1")
            {
                _mainWindow.ShowVipPopup(null, null);
                return;
            }
            
            if ( "" == text.Text )
            {
                MessageBox.Show("链接不能为空...");
                return;
            }
            
            Water("1");
        }
        private async void Water(string type)
        {
            _mainWindow.ShowLoading();
            // The link is sent as the url field of a new JSON object.
            var parseData = await RequestApi.videoParse(new JObject { { "url", this.text.Text } });
            _mainWindow.CloseLoading();
            if (parseData != null)
            {
                if (!parseData.ContainsKey("code"))
                {
                    MessageBox.Show("解析失败");
                    return;
                }

                // Only code 200 reads data.url; any other code is appended to the message, so 500
                // shows 解析失败500.
                int code = (int)parseData["code"];
                if (code == 200)
                {
                    if (type == "0")
                    {
                        Clipboard.SetText(parseData["data"]["url"].ToString());
                        MessageBox.Show("链接已经复制","");
                    }
                    else
                    {
                        // A missing time field makes the ?. call yield null, which concatenates as
                        // empty, so the name becomes _去水印.
                        DrarozoTools.DownloadSave(parseData["data"]["url"].ToString(), "mp4", parseData["data"]["time"]?.ToString() + "_去水印");
                    }
                }
                else
                {
                    MessageBox.Show("解析失败" + code.ToString());
                }
            }
            else
            {
                MessageBox.Show("解析失败，请稍后重试或联系客服.");
            }
        }

        private void clickClear(object sender, RoutedEventArgs e)
        {
            // Empties the link box; nothing else is reset.
            this.text.Text = "";
        }

        private void clickClose(object sender, RoutedEventArgs e)
        {
        }
    }
}
