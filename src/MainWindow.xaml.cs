/*
 * Runs the main window and exposes it through the static Instance, so its login, membership,
 * preview, playback and loading-overlay UI can be driven from elsewhere. On construction it shows
 * the stored user's status, and CheckUpdate locks the window when the backend names a different
 * version. Each loading overlay lives in its own adorner field, managed through two shared helpers
 * that take the field by ref.
 */
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Documents;
using 录音转文字.Api;
using 录音转文字.Common;
using 录音转文字.Models;
using 录音转文字.UserComponent;
using 录音转文字.UserComponent.ToolsComponent;
using 录音转文字.Utils;

namespace 录音转文字
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by each constructor call, so it points at the most recently created window.
        /// </summary>
        public static MainWindow Instance { get; private set; }

        private WxLogin _wxLogin;
        private OverlayAdorner _loading;
        private OverlayAdorner _loadingUpload;
        private OverlayAdorner _loadingProcessing;

        public MainWindow()
        {
            Instance = this;
            InitializeComponent();
            // Must follow InitializeComponent, which creates the userText and loginBtn controls
            // that ChangeLoginStatus writes to.
            ChangeLoginStatus();
        }

        //启动时检查版本，后台给出的版本不同则强制更新
        private async void CheckUpdate(object sender, RoutedEventArgs e)
        {
            // The check is plain string inequality: with APP.Version "1.2.3", an answer of either
            // "1.2.4" or "1.2.2" disables the main content and shows the update panel, while a
            // status other than "0" changes nothing.
            JObject json = await RequestApi.GrayControl(null);
            if ("0" == json["status"].ToString() && APP.Version != json["version"].ToString())
            {
                mainContent.IsEnabled = false;
                updatePanel.Visibility = Visibility.Visible;
            }
        }

        //刷新顶部的用户信息
        public void ChangeLoginStatus()
        {
            // An empty stored user id means signed out: the name is cleared and the login button
            // is shown.
            if (UserInfo.GetSettingString("userid").Length == 0)
            {
                userText.Text = "";
                loginBtn.Visibility = Visibility.Visible;
                return;
            }
            loginBtn.Visibility = Visibility.Collapsed;
            // Either flag equal to "1" counts as membership, so the text reads the user name, then
            // "  会员到期：", then vipendtime; otherwise the name is followed by "  非会员".
            bool isVip = "1" == UserInfo.GetSettingString("vipStatus") || "1" == UserInfo.GetSettingString("isinsvip");
            userText.Text = UserInfo.GetSettingString("userName") + (isVip ? "  会员到期：" + UserInfo.GetSettingString("vipendtime") : "  非会员");
        }

        //微信登录
        public void ShowLoginPopup(object sender, RoutedEventArgs e)
        {
            // Only one login window exists at a time: the Closed handler clears the field so the
            // next call creates a new one, and Activate brings an existing one to the front.
            if (_wxLogin == null)
            {
                _wxLogin = new WxLogin { Owner = this };
                _wxLogin.Closed += (s, args) => _wxLogin = null;
                _wxLogin.Show();
            }
            _wxLogin.Activate();
        }

        public void CloseLogin()
        {
            _wxLogin?.Close();
        }

        //开通会员
        public void ShowVipPopup(object sender, RoutedEventArgs e)
        {
            vipView.Visibility = Visibility.Visible;
        }

        public void CloseVip()
        {
            vipView.Visibility = Visibility.Collapsed;
        }

        public void ShowLoading()
        {
            ShowOverlay(ref _loading);
        }

        public void CloseLoading()
        {
            CloseOverlay(ref _loading);
        }

        public void ShowLoadingUpload()
        {
            ShowOverlay(ref _loadingUpload);
        }

        public void CloseLoadingUpload()
        {
            CloseOverlay(ref _loadingUpload);
        }

        public void ShowLoadingProcessing()
        {
            ShowOverlay(ref _loadingProcessing);
        }

        public void CloseLoadingProcessing()
        {
            CloseOverlay(ref _loadingProcessing);
        }

        //半透明蒙版盖住整个窗口
        private void ShowOverlay(ref OverlayAdorner overlay)
        {
            // A repeated Show on the same field adds nothing, so an overlay never stacks; the
            // three fields are independent, so different overlays can be shown together.
            if (overlay == null)
            {
                overlay = new OverlayAdorner(root, new Loading());
                AdornerLayer.GetAdornerLayer(root).Add(overlay);
            }
        }

        private void CloseOverlay(ref OverlayAdorner overlay)
        {
            if (overlay != null)
            {
                AdornerLayer.GetAdornerLayer(root).Remove(overlay);
                overlay = null;
            }
        }

        //预览文字
        public void ShowPreViewText(string text)
        {
            preViewText.Text = text;
            preViewPanel.Visibility = Visibility.Visible;
        }

        public void ClosePreViewText(object sender = null, RoutedEventArgs e = null)
        {
            preViewPanel.Visibility = Visibility.Collapsed;
        }

        //停止试听
        public void StopPlay(object sender, RoutedEventArgs e)
        {
            NAudioUtil.Instance.Dispose();
            stopPlayBtn.Visibility = Visibility.Collapsed;
        }

        public void ShowStopPlayButton()
        {
            stopPlayBtn.Visibility = Visibility.Visible;
        }
    }
}
