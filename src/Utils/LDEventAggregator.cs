/*
 * Static publish point for one shared value: setting TemplateContent stores it and passes the new
 * value to every subscriber of propertyChangedHandler_templateContent.
 */
namespace 录音转文字.Utils
{
    /// <summary>
    /// 事件聚合器，实现事件订阅发布模式
    /// </summary>
    public class LDEventAggregator
    {
        public delegate void PropertyChangedEventHandler(object e);

        //习惯上以方法名作为属性变化事件的命名
        public static event PropertyChangedEventHandler propertyChangedHandler_templateContent;

        private static object templateContent;

        public static object TemplateContent
        {
            get
            {
                 return templateContent;
            }
            set
            {
                templateContent = value;
                // Fires on every set, even if the value is unchanged, and runs handlers
                // synchronously on the setter's thread.
                propertyChangedHandler_templateContent?.Invoke(templateContent);
            }
        }
    }
}
