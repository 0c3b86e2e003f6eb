/*
 * Lets a signed-in member pick two mp3 files, set a pause length with a slider, and then preview
 * or export the two clips joined by FFmpegUtil.Splicing. The two picker handlers store each chosen
 * path and its bare name in shared fields. The preview and export buttons check those fields for
 * emptiness before calling StartWork. StartWork writes the preview to a fixed file beside the
 * executable, or the export to a timestamped file in a folder the user picks. Either way it runs
 * the splice on a worker thread behind the main window's loading overlay. The slider handler keeps
 * the delay field in step with the label shown to the user.
 */
using NAudio.CoreAudioApi;
using 录音转文字.FFmpeg;
using 录音转文字.Utils;
using Microsoft.Win32;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace 录音转文字.UserComponent
{
    /// <summary>
    /// Splicing.xaml 的交互逻辑
    /// </summary>
    public partial class Splicing : UserControl
    {
        /// <summary>
        /// Looked up once, when the control is built, among the application's open windows; it
        /// stays null if no MainWindow is open then, and every popup and loading call below goes
        /// through it.
        /// </summary>
        private MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public Splicing()
        {
            // Starts the pause at zero seconds, so a splice made before the slider is moved passes
            // "0".
            delay = "0";
            InitializeComponent();
        }
        //打开选择音频1页面
        private async void ClickSelect(object sender, MouseButtonEventArgs e)
        {
            // A missing or empty userid sends the user to login; being signed in is checked before
            // membership.
            if (UserInfo.GetSettingString("userid") == null || "" == UserInfo.GetSettingString("userid")) 
            {
                _mainWindow.ShowLoginPopup(null, null);
                return;
            }
            // Either flag equal to "1" is enough to pass; only when both differ is the membership
            // popup shown.
            if (UserInfo.GetSettingString("vipStatus") != "1" && UserInfo.GetSettingString("isinsvip") != "1")
            {
                _mainWindow.ShowVipPopup(null, null);
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "录音转文字-选择音乐";
            //如果为False，则对话框将还原为选择此文件的文件夹。如果为True（默认值），则按最后一次访问的目录进行还原。
            dialog.RestoreDirectory = true;
            //是否允许在文件夹对话框中选择多个文件。如果为True，则对话框中允许选择多个文件名。如果为False（默认值），则不允许选择多个文件名。
            dialog.Multiselect = true;
            //显示mp3文件
            dialog.Filter = "mp3文件|*.mp3";
            // Cancelling the dialog leaves the earlier choice for this slot untouched.
            if (!dialog.ShowDialog().Value)
            {
                return;
            }
            string fullName = dialog.FileName;
            SelectAudioPath1 = fullName;
            // Takes the text after the last backslash and cuts at the first dot, so
            // C:\music\song.v2.mp3 yields song, which is shown in the box and later used in the
            // export file name.
            string fileNameWithoutExtension = fullName.Substring(fullName.LastIndexOf("\\") + 1).Split('.')[0];
            SelectAudioName1 = fileNameWithoutExtension;
            OneAudio.Text = fileNameWithoutExtension;
        }
        //打开选择音频2页面
        private async void ClickSelect2(object sender, MouseButtonEventArgs e)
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
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "录音转文字-选择音乐";
            //如果为False，则对话框将还原为选择此文件的文件夹。如果为True（默认值），则按最后一次访问的目录进行还原。
            dialog.RestoreDirectory = true;
            //是否允许在文件夹对话框中选择多个文件。如果为True，则对话框中允许选择多个文件名。如果为False（默认值），则不允许选择多个文件名。
            dialog.Multiselect = true;
            //显示mp3文件
            dialog.Filter = "mp3文件|*.mp3";
            if (!dialog.ShowDialog().Value)
            {
                return;
            }
            string fullName = dialog.FileName;
            SelectAudioPath2 = fullName;
            // Same name extraction as for the first slot; this name is only displayed, since the
            // export file name is built from the first slot's name.
            string fileNameWithoutExtension = fullName.Substring(fullName.LastIndexOf("\\") + 1).Split('.')[0];
            SelectAudioName2 = fileNameWithoutExtension;
            TwoAudio.Text = fileNameWithoutExtension;
        }

        //试听
        private void ClickAudition(object sender, RoutedEventArgs e)
        {
            // Both paths start empty and are only filled by the pickers, so these checks stop a
            // preview until both slots are set.
            if (SelectAudioPath1 == "") {
                MessageBox.Show("请先选择第一个音频...");
                return;
            }
            if (SelectAudioPath2 == "")
            {
                MessageBox.Show("请选择第二个音频...");
                return;
            }
            // 1 selects the preview branch in StartWork.
            StartWork(1);
        }

        private void ClickExport(object sender, RoutedEventArgs e)
        {
            if (SelectAudioPath1 == "")
            {
                MessageBox.Show("请先选择第一个音频...");
                return;
            }
            if (SelectAudioPath2 == "")
            {
                MessageBox.Show("请选择第二个音频...");
                return;
            }
            // Any value other than 1 selects the export branch in StartWork.
            StartWork(2);
        }

        //开始执行音频拼接
        private string SelectAudioPath1 = "";
        /// <summary>
        /// Shared between the pickers, which fill them, and StartWork, which reads them; the path
        /// fields double as the test for whether a file has been chosen.
        /// </summary>
        private string SelectAudioPath2 = "";
        private string SelectAudioName1 = "";
        private string SelectAudioName2 = "";
        /// <summary>
        /// Whole seconds as text, handed straight to FFmpegUtil.Splicing and kept in step with the
        /// slider by PauseValueChanged.
        /// </summary>
        private string delay = "";
        private async void StartWork(int type)
        {
            if (type == 1) //试听
            {
                // Only the preview needs an active output device, so the export branch skips this
                // check.
                if (!CheckAudioDevice()) //先判断当前音频设备是否可用
                {
                    return;
                }
                // The preview always goes to the same 试听.mp3 in the program folder, whatever files
                // are chosen.
                string  outputPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "试听.mp3");
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    // The trailing "1" marks this call as the preview, as opposed to the "0"
                    // passed for export.
                    await FFmpegUtil.Splicing(SelectAudioPath1, SelectAudioPath2, outputPath, delay, "1");
                });
            }
            else //拼接导出
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.RootFolder = Environment.SpecialFolder.Desktop;
                string selectedPath;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    selectedPath = dialog.SelectedPath;
                }
                else
                {
                    _mainWindow.CloseLoading();
                    return;
                }
                // Names the export after the first file plus the milliseconds since the Unix
                // epoch, e.g. song_<milliseconds>_音频拼接.mp3; the double may print with a fractional
                // part.
                string outputPath = Path.Combine(selectedPath, SelectAudioName1 + "_" + (DateTimeOffset.Now.UtcDateTime - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalMilliseconds.ToString() + "_音频拼接.mp3");
                _mainWindow.ShowLoading();
                await Task.Run(async () =>
                {
                    await FFmpegUtil.Splicing(SelectAudioPath1, SelectAudioPath2, outputPath, delay, "0");
                });
            }
        }


        //点击音频播放音频
        private void PlayAudio(string Url)
        {
            NAudioPlayerUtil.Instance.Play(Url, false);
        }
        //停顿事件
        private void PauseValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, so a slider value of 2.7 becomes "2" and the label reads 插入2秒停顿.
            delay = ( (int) pauseSlider.Value).ToString();
            descText.Text = "插入" + delay + "秒停顿";
        }

        //检查音频设备
        public bool CheckAudioDevice()
        {
            using var enumerator = new MMDeviceEnumerator();
            // Counts active playback endpoints; with none, the user is told and StartWork returns
            // before any loading overlay is shown.
            if (enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active).Count <= 0)
            {
                System.Windows.MessageBox.Show("系统暂无可用音频设备导致本次播放失败，建议检查耳机等设备是否接入、检查声卡驱动、重启客户端或重启电脑");
                return false;
            }
            return true;
        }


    }
}
