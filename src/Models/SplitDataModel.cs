/*
 * Carries the paging state of a split synthesis job: the frames being synthesized and played, the
 * frame count, per-frame text and url arrays, and the job's task id, background audio url and
 * complete audio url.
 */
using System;

namespace 录音转文字.Models
{
    /* 分页数据的数据模型 */
    public class SplitDataModel
    {
        /// <summary>
        /// The arrays are kept by reference, not copied, and the last three strings default to
        /// empty.
        /// </summary>
        public SplitDataModel(int currentSynthFrame, int currentPlayFrame, int totalFrames, String[] textArray, string[] urlArray, string taskId = "", string bgmUrl="", string intactUrl = "")
        {
            this.currentSynthFrame = currentSynthFrame;
            this.currentPlayFrame = currentPlayFrame;
            this.totalFrames = totalFrames;
            this.textArray = textArray;
            this.urlArray = urlArray;
            this.taskId = taskId;
            this.bgmUrl = bgmUrl;
            this.intactUrl = intactUrl;
        }

        // 当前正在合成的帧数
        public int currentSynthFrame { get; set; }
        // 当前正在播放的帧数
        public int currentPlayFrame { get; set; }
        // 总帧数
        public int totalFrames { get; set; }
        // 文本数组
        public string[] textArray { get; set; }
        // url数组
        public string[] urlArray { get; set; }
        // 任务id
        public string taskId { get; set; }
        // 背景音频url
        public string bgmUrl { get; set; }
        // 完整音频url
        public string intactUrl { get; set; }

    }
}
