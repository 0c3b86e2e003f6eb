/*
 * Reads and writes appSettings in the executable's config file, with every value DES-encrypted
 * under a fixed key through DesUtil.
 */
using System.Configuration;

namespace 录音转文字.Utils
{
    class UserInfo
    {
        //使用DES 对称加密读写本地config文件
        public static string GetSettingString(string settingName)
        {
            try
            {
                // Missing and empty settings both read as "", while a value that fails to decrypt
                // comes back as "error" from DesUtil.Decrypt.
                string storedValue = ConfigurationManager.AppSettings[settingName];
                if (storedValue == null)
                {
                    return "";
                }
                else if ("" == storedValue)
                {
                    return "";
                }
                else
                {
                    return DesUtil.Decrypt(storedValue,"CHANGEME");
                }
                

            }
            catch (System.Exception)
            {
                return "";
            }

        }

        
        public static void UpdateSettingString(string settingName, string value)
        {
            //打开本地config文件
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Remove then Add replaces the entry, because Add on an existing key appends to its
            // value instead of replacing it.
            if (ConfigurationManager.AppSettings[settingName] != null)
            {
                config.AppSettings.Settings.Remove(settingName);
            }
            config.AppSettings.Settings.Add(settingName, DesUtil.Encrypt(value, "CHANGEME"));
            //保存到应用程序的配置文件中（修改 默认会为 应用程序名+exe.Config文件），以前版本是没有后边的.config的 
            config.Save(ConfigurationSaveMode.Modified);
            //刷新属性
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
