/*
 * Static shortcuts that forward show and close requests for the login, VIP, upload-loading,
 * loading and text-preview popups to MainWindow.Instance. None of them switch threads themselves,
 * which is why AliyunOssUtil wraps its calls in Dispatcher.Invoke.
 */
using System.Windows;

namespace 录音转文字.Utils
{
    public class DialogUtil
    {
        public static void ShowLoginDialog()
        {
            // The popup handlers have event-handler signatures, so null sender and args are
            // passed.
            MainWindow.Instance.ShowLoginPopup(null, null);
        }
        public static void CloseLoginDialog()
        {
           MainWindow.Instance.CloseLogin();
        }

        public static void ShowVipDialog()
        {
            MainWindow.Instance.ShowVipPopup(null, null);
        }
        public static void CloseVipDialog()
        {
            MainWindow.Instance.CloseVip();
        }
        public static void ShowLoadingUploadDialog()
        {
            MainWindow.Instance.ShowLoadingUpload();
        }
        public static void CloseLoadingUploadDialog()
        {
            MainWindow.Instance.CloseLoadingUpload();
        }
        public static void ShowLoadingDialog()
        {
            MainWindow.Instance.ShowLoading();
        }
        public static void CloseLoadingDialog()
        {
            MainWindow.Instance.CloseLoading();
        }
        public static void ShowPreViewTextDialog(string text)
        {
            MainWindow.Instance.ShowPreViewText(text);
        }
        public static void ClosePreViewTextDialog()
        {
            MainWindow.Instance.ClosePreViewText();
        }
    }
}
