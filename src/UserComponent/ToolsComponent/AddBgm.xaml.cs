/*
 * Lets the user pick a voice MP3 and a background-music MP3, set four sliders, and then either
 * render a preview into the application folder or export to a folder they choose. Both outputs go
 * through FFmpegUtil.AddBgm on a worker thread. The two select handlers fill the path and name
 * fields, and for the voice file they also store its length in whole seconds. The slider handlers
 * keep the volume, delay and continuation fields current. The audition and export buttons require
 * both names to be set before StartWork reads all of these fields, and choosing a file requires a
 * logged-in user with a member flag set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using NAudio.Wave;
using 录音转文字.FFmpeg;
using 录音转文字.Utils;

namespace 录音转文字.UserComponent.ToolsComponent
{
    /// <summary>
    /// AddBgm.xaml 的交互逻辑
    /// </summary>
    public partial class AddBgm : UserControl
    {
        /// <summary>
        /// Resolved once, when the control is constructed, to the first open window that is a
        /// MainWindow, or null if none is open yet. It serves the login, member and loading popups.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        /// <summary>
        /// Path 1 and name 1 belong to the voice track, and path 2 and name 2 to the background
        /// music. An empty name means nothing has been picked yet, which is what the button
        /// handlers test.
        /// </summary>
        private String SelectAudioPath1 = "";
        private String SelectAudioPath2 = "";
        private String SelectAudioName1 = "";
        private String SelectAudioName2 = "";

        /// <summary>
        /// Volume multipliers are kept as whole-number text because they are passed to
        /// FFmpegUtil.AddBgm as strings. Each is "1" until its slider moves.
        /// </summary>
        private String AudioVolume = "1";
        private String BgmVolume = "1";

        /// <summary>
        /// Length of the voice file in whole seconds, truncated, so a 59.9 s file gives 59, and 0
        /// until a voice file is chosen. Delay and Continuation hold whole seconds from their
        /// sliders.
        /// </summary>
        private int TotalSeconds = 0;
        private int Delay = 0;
        private int Continuation = 0;
        public AddBgm()
        {
            InitializeComponent();

            
        }
        private void ClickAudition(object sender, RoutedEventArgs e)
        {
            if (this.SelectAudioName1 == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            if (this.SelectAudioName2 == "")
            {
                MessageBox.Show("请选择背景音乐...");
                return;
            }
            // Type 1 takes the preview branch of StartWork and type 2 the export branch.
            StartWork(1);

        }
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (this.SelectAudioName1 == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            if (this.SelectAudioName2 == "")
            {
                MessageBox.Show("请选择背景音乐...");
                return;
            }
            StartWork(2);
        }

        private async void StartWork(int type)
        {
            if (1 == type)
            {
                // Only the preview checks for an active output device; the export branch skips
                // this check.
                if (!CheckAudioDevice())
                {
                    return;
                }
                string path = AppDomain.CurrentDomain.BaseDirectory;
                // Every preview renders to the same fixed file name in the application's base
                // directory.
                String outputPath = System.IO.Path.Combine(path, "试听.mp3");
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    // The seventh argument adds delay, voice length and continuation, matching the
                    // slider texts: the voice begins Delay seconds into the music, and the music
                    // runs Continuation seconds past the voice's end. With Delay 5, a 60 s voice
                    // and Continuation 3, it is 5 + 60 + 3 = 68. The last argument is "1" here and
                    // "0" for export.
                    FFmpegUtil.AddBgm(SelectAudioPath1, SelectAudioPath2, outputPath, AudioVolume, BgmVolume, Delay, Continuation+Delay+TotalSeconds,"1");

                });
            }
            else
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                string path = "";
                // Cancelling the picker asks the main window to close its loading overlay and
                // returns before anything is rendered.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = dialog.SelectedPath;
                }
                else
                {
                    _mainWindow.CloseLoading();
                    return;
                }
                // The name is the voice file's name, an underscore, the milliseconds since the
                // Unix epoch and a fixed suffix. The milliseconds are a double, so the text may
                // carry a fractional part, and they keep repeated exports of one file from sharing
                // a name.
                String outputPath = System.IO.Path.Combine(path, SelectAudioName1 + "_" + (DateTimeOffset.Now.UtcDateTime - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalMilliseconds.ToString() + "加背景音.mp3");
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    FFmpegUtil.AddBgm(SelectAudioPath1, SelectAudioPath2, outputPath, AudioVolume, BgmVolume, Delay, Continuation + Delay + TotalSeconds,"0");

                });
            }
        }
        private void PlayAudio(String Url)
        {
            NAudioPlayerUtil.Instance.Play(Url);
        }

        /// <summary>
        /// Checks login and membership before opening the picker. With no user id, or an empty one,
        /// the login popup shows. Otherwise, unless vipStatus or isinsvip is "1", the member popup
        /// shows and nothing is selected.
        /// </summary>
        private async void ClickSelect(object sender, MouseButtonEventArgs e)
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
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "录音转文字-选择音乐";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "mp3文件|*.mp3";
            if (openFileDialog.ShowDialog().Value)
            {
                string path = openFileDialog.FileName;
                SelectAudioPath1 = path;
                // Keeps the text between the last backslash and the first dot, so
                // C:\music\song.v2.mp3 gives song.
                String name = path.Substring(path.LastIndexOf("\\") + 1).Split('.')[0];
                SelectAudioName1 = name;
                this.OneAudio.Text = name;

                // Opens the MP3 only to read its duration, and the using block releases the file
                // right after.
                using (Mp3FileReader reader = new Mp3FileReader(SelectAudioPath1))
                {
                    this.TotalSeconds = (int)reader.TotalTime.TotalSeconds;
                }
            }
        }
        /// <summary>
        /// Same gates and picker as ClickSelect, but this one fills the background-music fields and
        /// reads no duration.
        /// </summary>
        private void ClickSelect2(object sender, MouseButtonEventArgs e)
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
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "录音转文字-选择音乐";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "mp3文件|*.mp3";
            if (openFileDialog.ShowDialog().Value)
            {
                string path = openFileDialog.FileName;
                SelectAudioPath2 = path;
                String name = path.Substring(path.LastIndexOf("\\") + 1).Split('.')[0];
                SelectAudioName2 = name;
                this.TwoAudio.Text = name;
            }
        }
        private void AudioVolumeChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast drops any fraction before the value is stored, so a slider at 1.7 yields
            // "1" and the label shows 1倍.
            AudioVolume = ((int)audioSlider.Value).ToString();
            oriText.Text = AudioVolume + "倍";
        }
        private void BgmVolumeChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            BgmVolume = ((int)bgmSlider.Value).ToString();
            bgmText.Text = BgmVolume + "倍";
        }
        private void DelayChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Both labels are rebuilt on every change so that the description text always states
            // the current number of seconds.
            Delay = (int)delaySlider.Value;
            delayText.Text = Delay.ToString() +"秒";
            delayDesc.Text = "原声播放延迟（背景音乐播放" + Delay.ToString() +"秒后开始播放原声）";
        }
        private void ContinuationChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Continuation = (int)continuationSlider.Value;
            continuationText.Text = Continuation.ToString() + "秒";
            continuationSliderDesc.Text = "背景音乐续播（原声播放结束"+ Continuation.ToString()+ "秒后背景音乐停止）";
        }
        /// <summary>
        /// Counts active playback endpoints through Windows Core Audio. With none, it shows a
        /// message and returns false so the caller stops. The enumerator is disposed when the
        /// method returns.
        /// </summary>
        public bool CheckAudioDevice()
        {
            using var enumerator = new NAudio.CoreAudioApi.MMDeviceEnumerator();
            if (enumerator.EnumerateAudioEndPoints(NAudio.CoreAudioApi.DataFlow.Render, NAudio.CoreAudioApi.DeviceState.Active).Count > 0)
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
