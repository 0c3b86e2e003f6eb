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
                chineseChar = new ChineseChar(text[0]);
            }
            catch
            {
                MessageBox.Show("请选择汉字");
                return null;
            }
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            System.Collections.ObjectModel.ReadOnlyCollection<string> coll = chineseChar.Pinyins;
            if (coll[1] == null)
            {
                MessageBox.Show("当前文字不是多音字", "");
            }
            else
            {
                foreach (string s in coll)
                {
                    if (s != null)
                    {
                        string pingYingString = s.ToLower();
                        list.Add(new ComboValueItem<string> (pingYingString));
                    }
                }
            }
            return list;
        }
    }
}
