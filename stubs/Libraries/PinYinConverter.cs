// Stand-in for Microsoft's PinYinConverter (ChnCharInfo), which no registry here serves. It holds
// no pinyin data: a Chinese character gets eight empty readings, anything else is refused.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        public ChineseChar(char ch)
        {
            if (ch < '\u4e00' || ch > '\u9fa5')
            {
                throw new NotSupportedException("不是汉字：" + ch);
            }
            Pinyins = new ReadOnlyCollection<string>(new string[8]);
        }

        public ReadOnlyCollection<string> Pinyins { get; }
    }
}
