/*
 * Exports a chosen MP3 to a folder the user picks and runs FFmpegUtil.Format on a worker thread.
 * The output's extension comes from one of five format buttons. ClickSelect, which requires login
 * and a member flag, stores the source path and name, and the ClickType handlers set FormatType.
 * ClickExport checks that a file was chosen and hands off to StartWork, which builds the output
 * path and starts the conversion.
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
    /// Format.xaml 的交互逻辑
    /// </summary>
    public partial class Format : UserControl
    {
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;


        private String SelectAudioPath = "";

        private String SelectAudioName = "";

        /// <summary>
        /// Extension for the output file. It is "aac" until a type button is clicked, and the
        /// constructor sets it again.
        /// </summary>
        private String FormatType = "aac";
        public Format()
        {
            InitializeComponent();
            FormatType = "aac";
        }
        //浏览音频
        private async void ClickSelect(object sender, MouseButtonEventArgs e)
        {
            // Login and member gates run before the picker opens: no user id shows the login
            // popup, and neither flag being "1" shows the member popup.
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
            openFileDialog.Title = "录音转文字-选择音乐";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "mp3文件|*.mp3";
            if (openFileDialog.ShowDialog().Value)
            {
                string path = openFileDialog.FileName;
                this.SelectAudioPath = path;
                // Keeps the text between the last backslash and the first dot, so song.v2.mp3
                // gives song.
                String name = path.Substring(path.LastIndexOf("\\") + 1).Split('.')[0];
                SelectAudioName = name;
                this.OneAudio.Text = name;
            }
        }
        //导出
        private async void ClickExport(object sender, RoutedEventArgs e)
        {
            if ("" == SelectAudioName)
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            // This panel only exports. StartWork does nothing when type is 1.
            StartWork(2);
        }
        private async void StartWork(int type)
        {
            if (1 != type)
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                string path = "";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = dialog.SelectedPath;
                }
                else
                {
                    _mainWindow.CloseLoading();
                    return;
                }
                // FFmpegUtil.Format receives only the two paths, so the chosen format reaches it
                // only through this name's extension. For example, song with FormatType "flac"
                // ends in 格式转换.flac.
                String outputPath = System.IO.Path.Combine(path, SelectAudioName + "_" + (DateTimeOffset.Now.UtcDateTime - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalMilliseconds.ToString() + "格式转换." + FormatType);
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    FFmpegUtil.Format(SelectAudioPath, outputPath);
                });
            }
        }

        /// <summary>
        /// Each button maps to one extension: 1 is aac, 2 is mov, 3 is wav, 4 is flac and 5 is m4a.
        /// </summary>
        private void ClickType1(object sender, RoutedEventArgs e)
        {
            FormatType = "aac";
        }
        private void ClickType2(object sender, RoutedEventArgs e)
        {
            FormatType = "mov";
        }
        private void ClickType3(object sender, RoutedEventArgs e)
        {
            FormatType = "wav";
        }

        private void ClickType4(object sender, RoutedEventArgs e)
        {
            FormatType = "flac";
        }

        private void ClickType5(object sender, RoutedEventArgs e)
        {
            FormatType = "m4a";
        }
    }
}
