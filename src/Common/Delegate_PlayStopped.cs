/*
 * Holds one settable static string shared by the whole process.
 */
namespace 录音转文字.Common
{
    /// <summary>
    /// 合成音频播放结束的通知
    /// </summary>
    public static class Delegate_PlayStopped
    {
        public static string Send { get; set; }
    }
}
