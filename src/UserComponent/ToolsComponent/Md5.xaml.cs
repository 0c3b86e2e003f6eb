/*
 * Lets a logged-in VIP user pick an mp4 and export a copy through FFmpegUtil.Md5 into a folder
 * they choose. ClickSelect checks login and VIP flags, then stores the file path and name in two
 * fields that ClickExport reads. ClickExport refuses to run until a name is stored, builds a
 * timestamped output path, and runs the FFmpeg call on a worker thread after showing the main
 * window's loading overlay.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using 录音转文字.FFmpeg;
using 录音转文字.Utils;

namespace 录音转文字.UserComponent.ToolsComponent
{
    /// <summary>
    /// Md5.xaml 的交互逻辑
    /// </summary>
    public partial class Md5 : UserControl
    {
        private string SelectAudioPath = "";
        private string SelectAudioName = "";
        /// <summary>
        /// Found once at construction by scanning the application's open windows; it is null if no
        /// MainWindow is open then.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        public Md5()
        {
            InitializeComponent();
        }
        private async void ClickSelect(object sender, MouseButtonEventArgs e)
        {
            // An empty or missing userid opens the login popup; past that, either vipStatus or
            // isinsvip must equal "1".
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

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Title = "录音转文字-选择视频";
            dialog.RestoreDirectory = true;
            dialog.Multiselect = true;
            dialog.Filter = "mp4文件|*.mp4";

            if (dialog.ShowDialog() != true) return;

            string filePath = dialog.FileName;
            SelectAudioPath = filePath;
            // Keeps the text after the last backslash and before its first dot, so
            // C:\v\my.clip.mp4 yields my.
            string fileNameWithoutExtension = filePath.Substring(filePath.LastIndexOf("\\") + 1).Split('.')[0];
            SelectAudioName = fileNameWithoutExtension;
            this.OneAudio.Text = fileNameWithoutExtension;
        }
        private async void ClickExport(object sender, RoutedEventArgs e)
        {
            if (SelectAudioName == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }

            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.RootFolder = Environment.SpecialFolder.Desktop;
            string selectedPath;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) selectedPath = dialog.SelectedPath;
            else
            {
                _mainWindow.CloseLoading();
                return;
            }
            // The name joins the stored name, an underscore, the UTC milliseconds since 1970 as a
            // double (possibly with a fraction) and a fixed suffix, so exports made at different
            // moments get different names.
            string outputPath = System.IO.Path.Combine(selectedPath, SelectAudioName + "_" + (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds.ToString() + "修改MD5.mp4");

            _mainWindow.ShowLoading();
            await Task.Run(async () => { FFmpegUtil.Md5(SelectAudioPath, outputPath); });
        }
    }
}
