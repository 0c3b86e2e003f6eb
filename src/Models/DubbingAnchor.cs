/*
 * Describes voice anchors and their audio samples for the UI. DubbingAnchorModel holds an anchor's
 * listing fields, nearly all as strings, plus an ObservableCollection of DubbingAnchorSampleModel
 * items, so a bound list sees samples added or removed after construction. Each sample carries its
 * own name, style and url, plus an anchorName and an emoticon image path.
 */
using System.Collections.ObjectModel;

namespace 录音转文字.Models
{
    public class DubbingAnchorModel
    {
        public string id { get; set; }
        public string name { get; set; }
        public string vaild { get; set; }
        public string url { get; set; }
        public string desc { get; set; }
        public string country { get; set; }
        public string price { get; set; }
        public string gender { get; set; }
        public string type { get; set; }
        public string lg { get; set; }
        public string character { get; set; }
        public string icon { get; set; }
        public string tag { get; set; }
        public string issvip { get; set; }
        /// <summary>
        /// The only bool field; it is false when the constructor's show argument is omitted.
        /// </summary>
        public bool show { get; set; }
        public string index { get; set; }
        public string collection { get; set; }
        /// <summary>
        /// Holds the caller's own collection object, so later edits made through either reference
        /// are shared.
        /// </summary>
        public ObservableCollection<DubbingAnchorSampleModel> sample { get; set; }
        /// <summary>
        /// The last three parameters are optional: show is false, and index and collection are "0",
        /// both kept as strings rather than numbers.
        /// </summary>
        public DubbingAnchorModel(string id, string name, string vaild, string url, string desc, string country, string price, string gender, string type, string lg, string character, string icon, string tag, string issvip, ObservableCollection<DubbingAnchorSampleModel> sample,bool show = false, string index = "0", string collection = "0")
        {
            this.id = id;
            this.name = name;
            this.vaild = vaild;
            this.url = url;
            this.desc = desc;
            this.country = country;
            this.price = price;
            this.gender = gender;
            this.type = type;
            this.lg = lg;
            this.character = character;
            this.icon = icon;
            this.tag = tag;
            this.issvip = issvip;
            this.sample = sample;
            this.show = show;
            this.index = index;
            this.collection = collection;
        }
    }

    public class DubbingAnchorSampleModel
    {
        public string degree { get; set; }
        public string desc { get; set; }
        public string name { get; set; }
        public string style { get; set; }
        public string url { get; set; }
        public string id { get; set; }
        public string anchorName { get; set; }
        public string icon { get; set; }
        public string emoticon { get; set; }
        /// <summary>
        /// emoticon falls back to a fixed relative image path under Assets/Images/Mood when the
        /// caller passes none.
        /// </summary>
        public DubbingAnchorSampleModel(string degree, string desc, string name, string style, string url, string id, string anchorName, string icon, string emoticon = "../Assets/Images/Mood/.png")
        {
            this.degree = degree;
            this.desc = desc;
            this.name = name;
            this.style = style;
            this.url = url;
            this.id = id;
            this.anchorName = anchorName;
            this.icon = icon;
            this.emoticon = emoticon;
        }
    }
}
