/*
 * Holds a template as a title and content string pair, both set by the constructor.
 */
namespace 录音转文字.Models
{
    public class TemplateModel
    {
        public TemplateModel(string title, string content)
        {
            this.title = title;
            this.content = content;
        }

        public string title { get; set; }
        public string content { get; set; }

    }
}
