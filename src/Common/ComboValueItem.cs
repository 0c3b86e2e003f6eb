/*
 * Wraps one read-only value as an entry of a drop-down list.
 */
namespace 录音转文字.Common
{
    /// <summary>
    /// 下拉框的一项
    /// </summary>
    public class ComboValueItem<T>
    {
        public T Value { get; }

        public ComboValueItem(T value)
        {
            Value = value;
        }
    }
}
