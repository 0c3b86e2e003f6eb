/*
 * Checks that DrarozoTools.GetQueryString takes the code value out of a redirect URL, and gives ""
 * where "code" appears only as another parameter's value.
 */
using Xunit;
using 录音转文字.Utils;

namespace 录音转文字.Tests
{
    public class SignInTests
    {
        // WxLogin 监听的跳转地址里取出微信的 code
        [Fact]
        public void WeChatsCodeIsTakenOutOfTheRedirect()
        {
            Assert.Equal("081aBc", DrarozoTools.GetQueryString("code", "http://www.voiceapp.example/?code=081aBc&state=123456"));
            Assert.Equal("", DrarozoTools.GetQueryString("code", "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APPID&response_type=code&scope=snsapi_login&state=123456#wechat_redirect"));
        }
    }
}
