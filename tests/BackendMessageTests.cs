/*
 * Checks DesUtil.Decrypt on one encrypted backend answer: the key built from its own command gives
 * the JSON, while another command's key gives "error".
 */
using Xunit;
using 录音转文字.Utils;

namespace 录音转文字.Tests
{
    public class BackendMessageTests
    {
        // 后台对 c=1009 的回答，以 "my" + c + "wi" 加密
        private const string ThirdLoginAnswer = "AyDm2H62816tYK9TbiTkIZJHbDbMG/SON7lycNEq1IrFASiEnSofAw==";

        [Fact]
        public void AnswerDecryptsUnderItsCommandsKeyOnly()
        {
            Assert.Equal("{\"status\":\"0\",\"userid\":\"wx_U123\"}", DesUtil.Decrypt(ThirdLoginAnswer, "my1009wi"));
            Assert.Equal("error", DesUtil.Decrypt(ThirdLoginAnswer, "my1042wi"));
        }
    }
}
