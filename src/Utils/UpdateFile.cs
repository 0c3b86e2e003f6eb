using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using 录音转文字.Common;

namespace 录音转文字.Utils
{
   class UpdateFile
    {
        public static Dictionary<string, string> UpdateSingleType(string Type)
        {
            Dictionary<string, string> Update_method = new Dictionary<string, string>();
            string methodMsg = "-选择音乐";
            string file_type = "music";
            if (Type.Equals("mp4"))
            {
                methodMsg = "-选择视频";
                file_type = "video";
            }
            var fbg = new OpenFileDialog();
            fbg.Title = $"录音转文字{methodMsg}";
            fbg.RestoreDirectory = true;
            fbg.Multiselect = false;
            fbg.Filter = $"{Type}文件|*.{Type}";
            if ((bool)fbg.ShowDialog())
            {
                var selectPath = fbg.FileName;
                string filename = selectPath.Substring(selectPath.LastIndexOf("\\") + 1);
                DateTime _dateTime = DateTime.Now;
                //文件路径 份文件夹
                string codePath = $"web2/{file_type}/{_dateTime.Year}/{_dateTime.Month}/{_dateTime.Day}/{APP.UserId}/{DateTimeOffset.Now.ToUnixTimeMilliseconds()}.{Type}";
                var filePath = AliyunOssUtil.upload(codePath, selectPath);
                Update_method.Add("FileName", filename.Split('.')[0]);
                Update_method.Add("FileUrl", filePath.ToString());
                return Update_method;
            }
            Update_method.Add("FileName", "FileNameIsNo");
            return Update_method;
        }
    }
}
