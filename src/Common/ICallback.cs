namespace 录音转文字.Common
{
    /// <summary>
    /// 请求回调
    /// </summary>
    public interface ICallback
    {
    }
}
