/*
 * Holds one saved work: its id, title and audio URL, text and voice settings, background music
 * settings, timing values, lyric and image URLs, and a newOrOld marker. Every property is a
 * string, including times, volumes and ratios, so callers must parse them before any arithmetic.
 * The constructor takes all twenty-three values in declaration order and copies each one
 * unchanged. Because the parameters share one type, swapping two arguments still compiles, so the
 * order must be kept in step with the property list.
 */
namespace 录音转文字.Models
{
    public class WorksModel
    {
        public string id { get; set; }
        public string title { get; set; }
        public string url { get; set; }
        public string fee { get; set; }
        public string text { get; set; }
        public string speed { get; set; }
        public string musicurl { get; set; }
        public string musicname { get; set; }
        public string anchor { get; set; }
        public string anchorVolume { get; set; }
        public string afterTextTime { get; set; }
        public string beforeTextTime { get; set; }
        public string loopTime { get; set; }
        public string musicStartTime { get; set; }
        public string musicEndTime { get; set; }
        public string musicVolumeRatio { get; set; }
        public string textInterval { get; set; }
        public string textVolumeRatio { get; set; }
        public string time { get; set; }
        public string lrcUrl { get; set; }
        public string anchorImgUrl { get; set; }
        public string anchorName { get; set; }
        /// <summary>
        /// Gets "old" when the constructor receives no value; nothing in this class sets it
        /// otherwise.
        /// </summary>
        public string newOrOld { get; set; }

        public WorksModel(string id, string title, string url, string fee, string text, string speed, string musicurl, string musicname, string anchor, string anchorVolume, string afterTextTime, string beforeTextTime, string loopTime, string musicStartTime, string musicEndTime, string musicVolumeRatio, string textInterval, string textVolumeRatio, string time, string lrcUrl,string anchorImgUrl,string anchorName, string newOrOld = "old")
        {
            this.id = id;
            this.title = title;
            this.url = url;
            this.fee = fee;
            this.text = text;
            this.speed = speed;
            this.musicurl = musicurl;
            this.musicname = musicname;
            this.anchor = anchor;
            this.anchorVolume = anchorVolume;
            this.afterTextTime = afterTextTime;
            this.beforeTextTime = beforeTextTime;
            this.loopTime = loopTime;
            this.musicStartTime = musicStartTime;
            this.musicEndTime = musicEndTime;
            this.musicVolumeRatio = musicVolumeRatio;
            this.textInterval = textInterval;
            this.textVolumeRatio = textVolumeRatio;
            this.time = time;
            this.lrcUrl = lrcUrl;
            this.anchorImgUrl = anchorImgUrl;
            this.anchorName = anchorName;
            this.newOrOld = newOrOld;
        }
    }
}
