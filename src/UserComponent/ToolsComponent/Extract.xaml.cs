/*
 * Re-encodes one chosen MP3 with a user-picked sample rate, bit rate and channel count, either as
 * a preview in the application folder or as an export to a chosen folder, by calling
 * FFmpegUtil.Extract on a worker thread. The constructor fills the sample-rate and channel lists.
 * Their click handlers, like the bit-rate slider handler, update three text fields, and StartWork
 * copies those fields before starting the work. Choosing a file requires login and a member flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using 录音转文字.FFmpeg;
using 录音转文字.Models;
using 录音转文字.Utils;

namespace 录音转文字.UserComponent.ToolsComponent
{
    public partial class Extract : UserControl
    {
        /// <summary>
        /// Null when no MainWindow is open at construction.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        private String SelectAudioPath = "";
        private String SelectAudioName = "";

        /// <summary>
        /// These defaults match the first sample-rate item, the slider minimum and the first
        /// channel item (单声道).
        /// </summary>
        private String SampleRate = "8000";
        private String BitRate = "32";
        private String Channel = "1";

        public Extract()
        {
            InitializeComponent();

            // The TypeModel titles double as the values. ClickSampleRate strips the hz suffix and
            // ClickChannel compares the Chinese titles verbatim, so renaming an item changes what
            // is sent or stops it from matching.
            sampleRates.ItemsSource = new ObservableCollection<TypeModel>()
            {
                new TypeModel("8000hz",true),
                new TypeModel("11025hz",false),
                new TypeModel("16000hz",false),
                new TypeModel("22050hz",false),
                new TypeModel("24000hz",false),
                new TypeModel("32000hz",false),
                new TypeModel("44100hz",false),
                new TypeModel("48000hz",false),
            };
            channels.ItemsSource = new ObservableCollection<TypeModel>()
            {
                new TypeModel("单声道",true),
                new TypeModel("立体声",false),
            };
        }
        private void ClickAudition(object sender, RoutedEventArgs e)
        {
            if (this.SelectAudioPath == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            StartWork(1);

        }
        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (this.SelectAudioPath == "")
            {
                MessageBox.Show("请先选择音频...");
                return;
            }
            StartWork(2);
        }

        private async void StartWork(int type)
        {
            if (1 == type)
            {
                // Only the preview needs a playback device; the export branch skips this check.
                if (!CheckAudioDevice())
                {
                    return;
                }
                string path = AppDomain.CurrentDomain.BaseDirectory;
                String outputPath = System.IO.Path.Combine(path, "试听.mp3");
                // Copied into locals before Task.Run so the worker uses the settings as they were
                // when the button was clicked, even if a slider or list changes meanwhile.
                // SelectAudioPath is still read from the field.
                String sampleRate = SampleRate;
                String bitRate = BitRate;
                String channel = Channel;
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    // The last argument is "1" for the preview and "2" for export.
                    await FFmpegUtil.Extract(SelectAudioPath, outputPath, sampleRate,bitRate, channel,"1");

                });
            }
            else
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
                // The output name is the source name, an underscore, the epoch milliseconds and a
                // fixed suffix, so repeated exports get distinct names.
                String outputPath = System.IO.Path.Combine(path, SelectAudioName + "_" + (DateTimeOffset.Now.UtcDateTime - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalMilliseconds.ToString() + "_音频修改.mp3");
                String sampleRate = SampleRate;
                String bitRate = BitRate;
                String channel = Channel;
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    await FFmpegUtil.Extract(SelectAudioPath, outputPath, sampleRate, bitRate, channel, "2");

                });
            }
        }
        private void PlayAudio(String Url)
        {
            NAudioPlayerUtil.Instance.Play(Url);
        }

        private async void ClickSelect(object sender, MouseButtonEventArgs e)
        {
            // Same login and member gates as in the other tools: no user id shows the login popup,
            // and neither flag being "1" shows the member popup.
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
                // becomes song.
                String name = path.Substring(path.LastIndexOf("\\") + 1).Split('.')[0];
                SelectAudioName = name;
                this.OneAudio.Text = name;
            }
        }

        private void ClickSampleRate(object sender, RoutedEventArgs e)
        {
            TypeModel typeModel = (sender as FrameworkElement).DataContext as TypeModel;
            // For "44100hz", Replace gives "44100|" and Split('|')[0] gives "44100".
            this.SampleRate = typeModel.title.Replace("hz","|").Split('|')[0];
        }
        private void btChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Uses the slider value as text without rounding, so 64 gives "64" and the label reads
            // 64k. The null check skips the label while btText is not yet set, as during
            // InitializeComponent.
            this.BitRate = btSlider.Value.ToString();
            if (this.btText != null)
            {
                this.btText.Text = this.BitRate + "k";
            }
            
        }
        private void ClickChannel(object sender, RoutedEventArgs e)
        {
            TypeModel typeModel = (sender as FrameworkElement).DataContext as TypeModel;
            
            // Any other title leaves Channel unchanged.
            if (typeModel.title == "单声道")
            {
                this.Channel = "1"; 
            }else if (typeModel.title == "立体声")
            {
                this.Channel = "2"; 
            }
        }
        /// <summary>
        /// Returns false with a message when no active playback endpoint exists, which makes
        /// StartWork skip the preview.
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
