/*
 * Two helpers: reading one named parameter out of a query string, and letting the user save a
 * remote file through a Save As dialog.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Win32;
using static 录音转文字.Common.APP;

namespace 录音转文字.Utils
{
    class DrarozoTools
    {
        #region  获取url的参数
        public static string GetQueryString(string name, string url)
        {
            // Each match is one name=value pair, with group 2 the name and group 3 the value up to
            // the next '&'. The first exact name match wins, so for "a=1&b=2" and "b" the result
            // is "2". An absent name gives "", and values are not URL-decoded.
            Regex regex = new Regex(@"(^|&)?(\w+)=([^&]+)(&|$)?", RegexOptions.Compiled);
            foreach (Match match in regex.Matches(url))
            {
                if (match.Result("$2").Equals(name))
                {
                    return match.Result("$3");
                }
            }
            return "";
        }
        #endregion

        #region 下载，另存为方法
        /// <summary>
        /// async void, so callers cannot await it; the outcome is reported only through message
        /// boxes.
        /// </summary>
        public static async void DownloadSave(string url, string type,string title)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "录音转文字-保存";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = title;
            saveFileDialog.DefaultExt = $".{type}";
            saveFileDialog.Filter = null;

            // Cancelling the dialog yields false and the method ends without downloading anything.
            if ((bool)saveFileDialog.ShowDialog())
            {
                var savePath = saveFileDialog.FileName;
                WebClient webClient = new WebClient();
                try
                {
                    await webClient.DownloadFileTaskAsync(url, savePath);
                }
                catch
                {
                    MessageBox.Show("下载出错，请重新合成！");
                    return;
                }
                MessageBox.Show("作品下载完成", "");


            }


        }
        #endregion

    }
}
