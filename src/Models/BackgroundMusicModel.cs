/*
 * Holds one background music entry as three strings, id, name and url, all set by the constructor.
 */
namespace 录音转文字.Models
{
    public class BackgroundMusicModel
    {
        public BackgroundMusicModel(string id, string name, string url)
        {
            this.id = id;
            this.name = name;
            this.url = url;
        }

        public string id { get; set; }
        public string name { get; set; }
        public string url { get; set; }

    }
}
