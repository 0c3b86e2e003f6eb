/*
 * Turns recognition text into SRT cues: a regex finds each "[start,end] text" segment in the
 * input, and SrtTime converts each colon-separated time to seconds before formatting it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace 录音转文字.Utils
{
    public class SrtUtil
    {
        /// <summary>
        /// 识别结果（每段一行 "[开始,结束]  文字"，时间为 分:秒.毫秒）转为 SRT 字幕：序号、时间轴、文字、空行
        /// </summary>
        public static string ToSrt(string result)
        {
            StringBuilder srt = new StringBuilder();
            int index = 0;
            // Null reads as empty and gives ""; lines without the bracket pattern are skipped, and
            // a cue's text runs to the end of its line.
            foreach (Match line in Regex.Matches(result ?? "", @"\[([\d:.]+),([\d:.]+)\]([^\r\n]*)"))
            {
                srt.AppendLine((++index).ToString());
                srt.AppendLine(SrtTime(line.Groups[1].Value) + " --> " + SrtTime(line.Groups[2].Value));
                srt.AppendLine(line.Groups[3].Value.Trim());
                srt.AppendLine();
            }
            return srt.ToString();
        }

        //"1:2.5" → "00:01:02,500"
        private static string SrtTime(string time)
        {
            double seconds = 0;
            foreach (string part in time.Split(':'))
            {
                // Each part multiplies the running total by 60 before adding, so "61:0.000" gives
                // 3660 s, "01:01:00,000"; the invariant culture keeps "." as the decimal point.
                seconds = seconds * 60 + double.Parse(part, CultureInfo.InvariantCulture);
            }
            return TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss\,fff");
        }
    }
}
