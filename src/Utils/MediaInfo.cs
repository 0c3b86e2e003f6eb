/*
 * Reads media facts for display: the file size as a megabyte string, and the playback duration
 * through NAudio. Both methods catch any exception, show it with the path in a message box, and
 * return "0".
 */
using NAudio.Wave;
using System;
using System.IO;
using System.Windows;

namespace 录音转文字.Utils
{
    public class MediaInfo
    {


        /// <summary>
        /// 得到文件大小
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetMediaSize(string path)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(path);
                // Bytes divided by 1,048,576 and shown with two decimals, e.g. 3,670,016 bytes
                // gives "3.50MB".
                var megabytes = fileInfo.Length / (1024.0 * 1024.0);
                return megabytes.ToString("F2") + "MB";
                //最终得到.00MB
            }
            catch (Exception ex)
            {
                path.Substring(path.LastIndexOf("\\") + 1).ToString();
                MessageBox.Show("无法读取音/视频文件信息:" + path + "\n原因：" + ex.Message);
                return "0";
            }
        }
        /// <summary>
        /// 功能：获取文件的总播放时间  
        /// </summary>
        /// <param name="path">详细路径</param>
       // <returns>播放时间(字符串格式00:00:00)</returns>
        public static string GetVideoTime(string path)
        {
            try
            {
                var reader = new AudioFileReader(path);
                var totalTime = reader.TotalTime;//总播放时间  
                // The duration is truncated to whole seconds first, so 125.8 s becomes "00:02:05";
                // a day or longer adds a day part such as "1.00:00:00".
                string displayTime = TimeSpan.FromSeconds((int)totalTime.TotalSeconds).ToString();//改为字符串表示形式
                reader.Dispose();
                return displayTime;
            }
            catch (Exception ex)
            {
                path.Substring(path.LastIndexOf("\\") + 1).ToString();
                MessageBox.Show("无法读取音/视频文件信息:" + path + "\n原因：" + ex.Message);
                return "0";
            }

        }

    }
}
