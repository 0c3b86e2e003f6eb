/*
 * Lists the pinyin readings of the first character of text as combo-box items, but only when that
 * character has more than one reading.
 */
using Microsoft.International.Converters.PinYinConverter;
using System;
using System.Windows;
using 录音转文字.Common;

namespace 录音转文字.Utils
{
    class PinyinHelper
    {
        public static System.Collections.ArrayList GetPinYinArray(string text)
        {
            ChineseChar chineseChar = null;
            try
            {
                // An empty or null text, or a character ChineseChar does not know, throws here;
                // the catch shows a prompt and returns null.
                chineseChar = new ChineseChar(text[0]);
            }
            catch
            {
                MessageBox.Show("请选择汉字");
                return null;
            }
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            System.Collections.ObjectModel.ReadOnlyCollection<string> pinyins = chineseChar.Pinyins;
            // Unused reading slots are null, so a null second slot means a single reading; the
            // notice is shown and an empty list is returned.
            if (pinyins[1] == null)
            {
                MessageBox.Show("当前文字不是多音字", "");
            }
            else
            {
                foreach (string pinyin in pinyins)
                {
                    if (pinyin != null)
                    {
                        // Each reading is lowercased before being wrapped as a combo item.
                        list.Add(new ComboValueItem<string> (pinyin.ToLower()));
                    }
                }
            }
            return list;
        }
    }
}
