/*
 * Lets a logged-in member pick an MP4 video and export its audio as an MP3 into a folder they
 * choose, calling FFmpegUtil.ExtractAudio on a worker thread. ClickSelect stores the video's path
 * and name. ClickExport refuses to run until a name is set, builds a timestamped output path and
 * shows the main window's loading overlay before the work starts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using 录音转文字.FFmpeg;
using 录音转文字.Utils;

namespace 录音转文字.UserComponent.ToolsComponent
{
    /// <summary>
    /// ExtractAudio.xaml 的交互逻辑
    /// </summary>
    public partial class ExtractAudio : UserControl
    {
        /// <summary>
        /// FirstOrDefault returns null when no MainWindow is open, and casting null gives null
        /// rather than throwing.
        /// </summary>
        private MainWindow _mainWindow = (MainWindow)Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow);


        private String SelectAudioPath = "";

        private String SelectAudioName = "";
        public ExtractAudio()
        {
            InitializeComponent();
        }
        
        //浏览音频
        private async void ClickSelect(object sender, MouseButtonEventArgs e)
        {
            // No user id, or an empty one, shows the login popup. Otherwise, unless vipStatus or
            // isinsvip is "1", the member popup shows instead of the picker.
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
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "录音转文字-选择视频";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "mp4文件|*.mp4";
            if (openFileDialog.ShowDialog().Value)
            {
                string path = openFileDialog.FileName;
                this.SelectAudioPath = path;
                // Keeps the text between the last backslash and the first dot, so clip.final.mp4
                // gives clip.
                String name = path.Substring(path.LastIndexOf("\\") + 1).Split('.')[0];
                SelectAudioName = name;
                this.OneAudio.Text = name;
            }
        }
        //导出
        private async void ClickExport(object sender, RoutedEventArgs e)
        {
            // An empty name means no video has been chosen yet.
            if ("" == SelectAudioName)
            {
                MessageBox.Show("请先选择视频...");
                return;
            }
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
            string path = "";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = dialog.SelectedPath;
            }
            else
            {
                // Cancelling the folder picker closes the overlay and returns before any
                // extraction starts.
                _mainWindow.CloseLoading();
                return;
            }
            // The output is the source name, an underscore, the epoch milliseconds and a fixed
            // suffix, always with an .mp3 extension whatever the input was.
            String outputPath = System.IO.Path.Combine(path, SelectAudioName + "_" + (DateTimeOffset.Now.UtcDateTime - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalMilliseconds.ToString() + "音频提取.mp3");
            _mainWindow.ShowLoading();
            await Task.Run(async () =>
            {
                FFmpegUtil.ExtractAudio(SelectAudioPath, outputPath);

            });
        }
    }
}
