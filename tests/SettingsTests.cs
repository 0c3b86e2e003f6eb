/*
 * Checks UserInfo.GetSettingString: a missing or empty value reads as "", the stored user id comes
 * back DES-decrypted, and the notDes value reads as "error".
 */
using Xunit;
using 录音转文字.Utils;

namespace 录音转文字.Tests
{
    // 登录和会员检查读的设置，见本目录的 App.config
    public class SettingsTests
    {
        [Fact]
        public void MissingAndEmptySettingsReadAsEmpty()
        {
            Assert.Equal("", UserInfo.GetSettingString("vipStatus"));
            Assert.Equal("", UserInfo.GetSettingString("empty"));
        }

        [Fact]
        public void StoredSettingsAreDesDecrypted()
        {
            Assert.Equal("u1001", UserInfo.GetSettingString("userid"));
            Assert.Equal("error", UserInfo.GetSettingString("notDes"));
        }
    }
}
