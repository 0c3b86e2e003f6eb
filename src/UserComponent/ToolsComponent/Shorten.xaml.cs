/*
 * Shortens pauses in a chosen mp3 through FFmpegUtil.Shorten, writing either a preview file or an
 * export into a folder the user picks. ClickSelect checks login and VIP flags and stores the file
 * path and name. ClickAudition and ClickExport need that name, then call StartWork with 1 for
 * preview or 2 for export. The pause field, kept in step with the slider by shortChanged, is the
 * millisecond threshold and target length passed to every FFmpeg call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using 录音转文字.FFmpeg;
using 录音转文字.Utils;
using NAudio.CoreAudioApi;

namespace 录音转文字.UserComponent.ToolsComponent
{
    /// <summary>
    /// Shorten.xaml 的交互逻辑
    /// </summary>
    public partial class Shorten : UserControl
    {
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        private string SelectAudioPath = "";
        private string SelectAudioName = "";
        /// <summary>
        /// Starts at 120 ms until the slider moves; each slider change replaces it.
        /// </summary>
        private int pause = 120;

        public Shorten()
        {
            InitializeComponent();
        }
        private void ClickAudition(object sender, RoutedEventArgs e)
        {
            if (SelectAudioName == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            StartWork(1);
        }
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (SelectAudioName == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            StartWork(2);
        }
        /// <summary>
        /// Type 1 needs an active playback device, then writes 試聽.mp3 in the application folder
        /// with the flag "1"; any other type asks for a folder and writes a timestamped file with
        /// the flag "0". Either way the FFmpeg work runs on a worker thread after the loading
        /// overlay is shown.
        /// </summary>
        private async void StartWork(int type)
        {
            if (1 == type)
            {
                if (!CheckAudioDevice()) return;
                string outputPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "试听.mp3");

                _mainWindow.ShowLoading();
                await Task.Run(async () => { FFmpegUtil.Shorten(SelectAudioPath, outputPath, pause, "1"); });
            }
            else
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.RootFolder = Environment.SpecialFolder.Desktop;
                string selectedPath;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) selectedPath = dialog.SelectedPath;
                else
                {
                    _mainWindow.CloseLoading();
                    return;
                }

                // The name joins the stored name, an underscore, the UTC milliseconds since 1970
                // as a double and the suffix.
                string outputPath = System.IO.Path.Combine(selectedPath, SelectAudioName + "_" + (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds.ToString() + "缩短停顿.mp3");

                _mainWindow.ShowLoading();
                await Task.Run(async () => { FFmpegUtil.Shorten(SelectAudioPath, outputPath, pause, "0"); });
            }
        }
        private void shortChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, so a slider at 150.7 gives 150, shown as 150ms and used in both
            // halves of the note.
            pause = (int)shortSlider.Value;
            shortText.Text = pause.ToString() + "ms";
            shortDescText.Text = "注：将时长大于" + pause.ToString() + "毫秒的停顿缩短到" + pause.ToString() + "毫秒";
        }

        /// <summary>
        /// Hands the url to the shared NAudioPlayerUtil.Instance player.
        /// </summary>
        private void PlayAudio(string Url)
        {
            NAudioPlayerUtil.Instance.Play(Url, false);
        }

        private async void ClickSelect(object sender, MouseButtonEventArgs e)
        {
            if (UserInfo.GetSettingString("userid") == null || "" == UserInfo.GetSettingString("userid"))
            {
                _mainWindow.ShowLoginPopup(null, null);
                return;
            }

            // Either vipStatus or isinsvip equal to "1" lets the user continue; a missing or empty
            // userid is sent to login first.
            if (UserInfo.GetSettingString("vipStatus") != "1" && UserInfo.GetSettingString("isinsvip") != "1")
            {
                _mainWindow.ShowVipPopup(null, null);
                return;
            }

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Title = "录音转文字-选择音乐";
            dialog.RestoreDirectory = true;
            dialog.Multiselect = true;
            dialog.Filter = "mp3文件|*.mp3";

            if (dialog.ShowDialog() != true) return;

            string filePath = dialog.FileName;
            SelectAudioPath = filePath;

            // Keeps the text after the last backslash, cut at the first dot: C:\m\a.b.mp3 gives a.
            string fileNameWithoutExtension = filePath.Substring(filePath.LastIndexOf("\\") + 1).Split('.')[0];
            SelectAudioName = fileNameWithoutExtension;
            this.OneAudio.Text = fileNameWithoutExtension;
        }

        /// <summary>
        /// Counts active render endpoints; with none it shows a message box and returns false, so
        /// StartWork stops the preview before any FFmpeg call.
        /// </summary>
        public bool CheckAudioDevice()
        {
            using MMDeviceEnumerator deviceEnum = new MMDeviceEnumerator();
            var devices = deviceEnum.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
            if (devices.Count > 0)
            {
                return true;
            }
            else
            {
                MessageBox.Show("系统暂无可用音频设备导致本次播放失败，建议检查耳机等设备是否接入、检查声卡驱动、重启客户端或重启电脑");
                return false;
            }
        }
    }
}
