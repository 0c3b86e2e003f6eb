/*
 * Carries five strings together, an anchor id and name, a speed, a text and a URL, each set once
 * by the constructor and exposed as a public field.
 */
namespace 录音转文字.Models
{
    public class TransferData
    {
        public string anchorId;
        public string anchorName;
        public string speed;
        public string text;
        public string intactUrl;
        public TransferData(string anchorId, string anchorName, string speed, string text,string intactUrl)
        {
            this.anchorId = anchorId;
            this.anchorName = anchorName;
            this.speed = speed;
            this.text = text;
            this.intactUrl = intactUrl;
        }
    }
}
