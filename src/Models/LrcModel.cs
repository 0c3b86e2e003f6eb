/*
 * Holds one lyric line: its text, a double time and its TextBlock.
 */
using System.Windows.Controls;

namespace 录音转文字.Models
{
    public class LrcModel
    {
        public TextBlock c_LrcTb { get; set; }
        public string LrcText { get; set; }
        public double Time { get; set; }
    }
}
