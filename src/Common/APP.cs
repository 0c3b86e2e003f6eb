/*
 * Gives process-wide values that are recomputed on every read: backend and outside-service base
 * URLs from the app settings, the assembly version, the current Unix time, and the machine and
 * user ids kept in UserInfo's settings. MachineId stores a new GUID the first time its setting
 * reads empty.
 */
using System;
using System.Configuration;
using System.Reflection;
using 录音转文字.Utils;

namespace 录音转文字.Common
{
    /// <summary>
    /// 程序的全局信息：后台和外部服务地址（App.config）、版本、时间戳、机器码和用户id
    /// </summary>
    public static class APP
    {
        /// <summary>
        /// A key missing from the app settings reads as null rather than throwing.
        /// </summary>
        public static string BaseUrl_mainData => ConfigurationManager.AppSettings["BaseUrl_mainData"];
        public static string BaseUrl_data => ConfigurationManager.AppSettings["BaseUrl_data"];
        public static string BaseUrl_advertisement => ConfigurationManager.AppSettings["BaseUrl_advertisement"];
        public static string BaseUrl_wxOpen => ConfigurationManager.AppSettings["BaseUrl_wxOpen"];
        public static string BaseUrl_wxApi => ConfigurationManager.AppSettings["BaseUrl_wxApi"];
        public static string BaseUrl_baiduAip => ConfigurationManager.AppSettings["BaseUrl_baiduAip"];
        public static string BaseUrl_update => ConfigurationManager.AppSettings["BaseUrl_update"];

        public static string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

        //当前时间，1970年以来的秒数
        public static long TimeStamp => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        //机器码，没有时生成并保存
        public static string MachineId
        {
            get
            {
                string machineId = UserInfo.GetSettingString("machineId");
                if (machineId.Length == 0)
                {
                    // Format "N" gives 32 hex digits with no hyphens.
                    machineId = Guid.NewGuid().ToString("N");
                    UserInfo.UpdateSettingString("machineId", machineId);
                }
                return machineId;
            }
        }

        public static string UserId => UserInfo.GetSettingString("userid");
    }
}
