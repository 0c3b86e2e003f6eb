/*
 * Maps each server operation to an endpoint URL and command name and hands them to one of
 * Request's senders. URLs under BaseUrl_data's /rtt/api.php go through Request.request (DES),
 * those under BaseUrl_mainData's /wintts/tts go through Request.requestSynth (AES), and the
 * advertisement call goes through requestAdvertisement. Each built URL carries a version, the
 * timestamp, a fixed app tag and the machine id as query values. Its c= number also becomes part
 * of the encryption key.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace 录音转文字.Api
{
    public class RequestApi
    {
        public static Task<JObject> uploadFileToOss(JObject param) { 
            // This URL has no '?' before c=, but Request only searches for "c=", so the code 1003
            // is still found and the AES key starts with "winp1003".
            return Request.requestSynth(Common.APP.BaseUrl_mainData + "/wintts/tts/rtt/c=1003&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "uploadFileToOss", param);
        }

        public static Task<JObject> getBills(JObject param) {
            // The c= number doubles as part of the DES key: c=1030 makes the key "my1030wi", so
            // changing the number changes both the route and the key the server must use.
            return Request.request(Common.APP.BaseUrl_data+"/rtt/api.php?c=1030&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "GetBills", param);
        }

        public static Task<JObject> SendInvoice(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1138&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "SendInvoice", param);
        }

        public static Task<JObject> sendAuthCode(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1057&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "SendAuthCode", param);
        }

        public static Task<JObject> thirdPartyLogin(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1009&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "ThirdPartyLogin", param);
        }

        public static Task<JObject> getPaymentInfo(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1042&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "GetPaymentInfo", param);
        }

        public static Task<JObject> getWXPayBarcode(JObject param) {
            // The command name sent differs from the method name: this call sends "WXPayWin".
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1084&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "WXPayWin", param);
        }

        public static Task<JObject> aliPayQRcode(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1085&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "AliPayQRcode", param);
        }

        public static Task<JObject> queryProductInfo(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1041&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "QueryProductInfo", param);
        }

        public static Task<JObject> getCouponInfo(JObject param) {
            // Sends the command "CouponInfo", not the method name.
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1070&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "CouponInfo", param);
        }

        public static Task<JObject> VideoParse(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1078&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "VideoParse", param);
        }

        public static Task<JObject> GrayControl(JObject param) {
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1017&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "GrayControl", param);
        }

        public static Task<JObject> Advertisement(JObject param) {
            // The base URL is used unchanged, which works because requestAdvertisement never looks
            // for a c= value.
            return Request.requestAdvertisement(Common.APP.BaseUrl_advertisement, "Advertisement", param);
        }

        public static Task<JObject> SmallTools(JObject param)
        {
            // This call and Md5modify send a fixed v=2.2 rather than APP.Version.
            return Request.requestSynth(Common.APP.BaseUrl_mainData + "/wintts/tts/api/c=1005&v=2.2&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "smallTools", param);
        }

        public static Task<JObject> Md5modify(JObject param)
        {
            return Request.requestSynth(Common.APP.BaseUrl_mainData + "/wintts/tts/api/c=1010&v=2.2&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "md5modify", param);
        }

        public static Task<JObject> videoParse(JObject param)
        {
            // Builds the same URL and command as VideoParse above, so both calls reach the same
            // endpoint.
            return Request.request(Common.APP.BaseUrl_data + "/rtt/api.php?c=1078&v=" + Common.APP.Version + "&t=" + Common.APP.TimeStamp + "&a=winlyzwz&d=" + Common.APP.MachineId, "VideoParse", param);
        }
    }
}
