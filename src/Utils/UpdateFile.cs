/*
 * Lets the user pick one file with a given extension, uploads it to OSS under a dated per-user
 * path, and returns its display name and signed URL.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using 录音转文字.Common;

namespace 录音转文字.Utils
{
   class UpdateFile
    {
        public static Dictionary<string, string> UpdateSingleType(string type)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string methodMsg = "-选择音乐";
            string file_type = "music";
            // Only "mp4" switches to the video title and folder; any other type is treated as
            // music.
            if (type.Equals("mp4"))
            {
                methodMsg = "-选择视频";
                file_type = "video";
            }
            var dialog = new OpenFileDialog();
            dialog.Title = $"录音转文字{methodMsg}";
            dialog.RestoreDirectory = true;
            dialog.Multiselect = false;
            dialog.Filter = $"{type}文件|*.{type}";
            if ((bool)dialog.ShowDialog())
            {
                var selectPath = dialog.FileName;
                string filename = selectPath.Substring(selectPath.LastIndexOf("\\") + 1);
                DateTime now = DateTime.Now;
                //文件路径 份文件夹
                string codePath = $"web2/{file_type}/{now.Year}/{now.Month}/{now.Day}/{APP.UserId}/{DateTimeOffset.Now.ToUnixTimeMilliseconds()}.{type}";
                var filePath = AliyunOssUtil.upload(codePath, selectPath);
                // The name is cut at the first dot, so "a.b.mp3" gives "a".
                result.Add("FileName", filename.Split('.')[0]);
                result.Add("FileUrl", filePath.ToString());
                return result;
            }
            // A cancelled dialog returns only FileName set to "FileNameIsNo" with no FileUrl key;
            // upload errors instead propagate from AliyunOssUtil.upload.
            result.Add("FileName", "FileNameIsNo");
            return result;
        }
    }
}
