/*
 * Normalises text by turning line breaks and many full-width and ASCII symbols into commas, then
 * trimming.
 */
using System;

namespace 录音转文字.Utils
{
    public class FilterTextUtil
    {
       /// <summary>
       /// Replacements run in order on the whole string. "\r\n" comes before the single "\r" and
       /// "\n" so that one Windows line break becomes one comma, not two. "！" becomes "。", "＄"
       /// becomes "$", and "^" and "'" are removed. Example: "你好！\r\n(a)" gives "你好。,(a)", because
       /// ASCII parentheses are kept.
       /// </summary>
       public static string filterText(string text)
        {
            //过滤换行
            text = text.Replace("\r\n", ",")
                  .Replace("\r", ",")
                  .Replace("\n", ",")
                  .Replace("｀", ",")
                  .Replace("～", ",")
                  .Replace("！", "。")
                  .Replace("@", ",")
                  .Replace("＃", ",")
                  .Replace("＄", "$")
                  .Replace("……", ",")
                  .Replace("&", ",")
                  .Replace("＊", ",")
                  .Replace("《", ",")
                  .Replace("》", ",")
                  .Replace("<", ",")
                  .Replace(">", ",")
                  .Replace("（", ",")
                  .Replace("）", ",")
                  .Replace("＋", ",")
                  .Replace("—", ",")
                  .Replace("：", ",")
                  .Replace("？", ",")
                  .Replace("／", ",")
                  .Replace("｜", ",")
                  .Replace("[《]", ",")
                  .Replace("[》]", ",")
                  .Replace("~", ",")
                  .Replace("!", ",")
                  .Replace("#", ",")
                  .Replace("＆", ",")
                  .Replace("&", ",")
                  .Replace("^", "")
                  .Replace("'", "").Trim();

            return text;
        }
    }
}
