/*
 * Pairs a title with a checked flag, which the constructor leaves false unless the caller passes
 * true.
 */
namespace 录音转文字.Models
{
    public class TypeModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool isChecked { get; set; }

        public TypeModel(string title, bool isChecked = false)
        {
            this.title = title;
            this.isChecked = isChecked;
        }
    }
}
