/*
 * Downloads an image URL to a file in the application's base directory and returns that local
 * path. An existing file of the same name is overwritten, and download errors propagate to the
 * caller.
 */
using System;
using System.IO;
using System.Net;

namespace 录音转文字.Utils
{
    public class DownloadImage
    {
        public static string DownloadUserHeadImage(string imageUrl,string fileName)
        {
            string localImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName); // 本地图片的路径和文件名
            using (WebClient client = new WebClient())
            {
                // 下载网络图片并保存到本地文件
                client.DownloadFile(imageUrl, localImagePath);

            }
            

            return localImagePath;
        }
    }
}
