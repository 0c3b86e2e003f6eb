/*
 * Runs a forced-update panel that moves between three views: the update prompt, a download
 * progress bar and a download-finished view. Downloading fetches lyzwz_update.new from the update
 * server into the current working directory through WebClient. WebClient's events drive the
 * progress bar and the switch to the finished view. A failed or cancelled download deletes the
 * partial file and goes back to the prompt. UpdateApp closes the main window, swaps the downloaded
 * file in under the executable's name and starts it, falling back to the download page if any step
 * throws.
 */
using 录音转文字.Utils;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace 录音转文字.UserComponent
{
    /// <summary>
    /// Update_Mandatory.xaml 的交互逻辑
    /// </summary>
    public partial class Update_Mandatory : UserControl
    {
        private MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public Update_Mandatory()
        {
            InitializeComponent();
        }
        //下载最新版本
        private void downloadNewVersionAPP(object sender, MouseButtonEventArgs e)
        {
            // Shows only the progress view while the download runs.
            showMandatoryUpdatePopup.Visibility = Visibility.Collapsed;
            showDownloadProgress.Visibility = Visibility.Visible;
            showDownloadComplete.Visibility = Visibility.Collapsed;

            WebClient wc = new WebClient();
            string url = Common.APP.BaseUrl_update + "/windows/app/lyzwz_update.new";
            //下载到当前目录
            string currentDirectory = Directory.GetCurrentDirectory();
            string fileName = "lyzwz_update.new";
            // UpdateApp looks for the file under this same current directory, so both steps depend
            // on the working directory not changing between them.
            string filePath = Path.Combine(currentDirectory, fileName);

            wc.DownloadProgressChanged += wc_DownloadProgressChanged;
            wc.DownloadFileCompleted += wc_DownloadFileCompleted;
            // Runs in the background; the handlers attached above report progress and completion,
            // and the file name is passed as the user token.
            wc.DownloadFileAsync(new Uri(url), filePath, fileName);
            wc.Dispose();
        }
        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            //进度条最小位置为0
            proBarDownLoad.Minimum = 0;

            //进度条最大位置 为文件大小
            proBarDownLoad.Maximum = e.TotalBytesToReceive;

            //进度条当前位置
            proBarDownLoad.Value = e.BytesReceived;
            // The bar's range is the reported total size and its value the bytes received so far,
            // while the label shows the percentage computed by WebClient.
            lblPercent.Text = e.ProgressPercentage.ToString() + "%";
        }
        private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled)
            {
                //下载未完成，删除不完整的文件并返回更新提示
                try
                {
                    // A failed delete is swallowed so the user still gets the error message and
                    // the prompt back.
                    string partialPath = Path.Combine(Directory.GetCurrentDirectory(), "lyzwz_update.new");
                    if (File.Exists(partialPath))
                    {
                        File.Delete(partialPath);
                    }
                }
                catch (Exception)
                {
                }
                // A cancellation on its own brings the prompt back without any message.
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                }
                showMandatoryUpdatePopup.Visibility = Visibility.Visible;
                showDownloadProgress.Visibility = Visibility.Collapsed;
                showDownloadComplete.Visibility = Visibility.Collapsed;
                return;
            }
            showMandatoryUpdatePopup.Visibility = Visibility.Collapsed;
            showDownloadProgress.Visibility = Visibility.Collapsed;
            showDownloadComplete.Visibility = Visibility.Visible;
        }
        private void UpdateApp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string currentDirectory = Directory.GetCurrentDirectory();
                string updatePath = Path.Combine(currentDirectory, "lyzwz_update.new");
                string exePath = Path.Combine(currentDirectory, "录音转文字.exe");
                string oldPath = Path.Combine(currentDirectory, "录音转文字.old");
                // The main window is closed before the files are swapped and the new copy is
                // started.
                _mainWindow.Close();
                // Moving the current executable aside first frees its name for the download; if
                // 录音转文字.old already exists, File.Move throws and control goes to the catch.
                File.Move(exePath, oldPath);//原始应用名重命名为录音转文字.old
                File.Move(updatePath, exePath);//下载得新应用名重命名为默认的名字
                System.Diagnostics.Process.Start(exePath);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                // Any failure in the swap or launch shows its message and opens the download page
                // through explorer.exe, so the user can install the update by hand.
                System.Diagnostics.Process.Start("explorer.exe", "http://www.downloads.example/audio/downloads");
            }
        }
    }
}
