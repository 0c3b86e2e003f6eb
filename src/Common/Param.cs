/*
 * Wraps a command and its parameters with the current machine and user ids; reading MachineId may
 * first create and store one.
 */
using Newtonsoft.Json.Linq;

namespace 录音转文字.Common
{
    public class Param
    {
        //请求体：命令、机器码、用户id和参数
        public static JObject requestParam(string cmd, JObject param)
        {
            return new JObject
            {
                { "cmd", cmd },
                { "machineid", APP.MachineId },
                { "userid", APP.UserId },
                { "param", param }
            };
        }
    }
}
