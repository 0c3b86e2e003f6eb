/*
 * Holds one recording row for data binding: file details plus four display strings whose changes
 * raise PropertyChanged. Each display string has a PascalCase member that stores the value and a
 * camelCase property that stores it and notifies, so the UI updates only when code assigns through
 * the camelCase name. id, name, path, size, time, text and result never notify.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace 录音转文字.Models
{
    public class Recording : INotifyPropertyChanged
    {
        /// <summary>
        /// Public field backing convertStatus; writing it directly skips the change event.
        /// </summary>
        public string ConvertStatus;
        public string convertStatus
        {
            get { return ConvertStatus; }
            set
            {
                // The event is raised only when the value differs, so assigning the same status
                // again sends nothing.
                if (ConvertStatus != value)
                {
                    ConvertStatus = value;
                    OnPropertyChanged(nameof(convertStatus));
                }
            }
        }

        public string ConvertStatusToolTip { get; set; }
        public string convertStatusToolTip
        {
            get { return ConvertStatusToolTip; }
            set
            {
                if (ConvertStatusToolTip != value)
                {
                    ConvertStatusToolTip = value;
                    OnPropertyChanged(nameof(convertStatusToolTip));
                }
            }
        }

        public string Action { get; set; }
        public string action
        {
            get { return Action; }
            set
            {
                if (Action != value)
                {
                    Action = value;
                    OnPropertyChanged(nameof(action));
                }
            }
        }

        public string ActionToolTip { get; set; }
        public string actionToolTip
        {
            get { return ActionToolTip; }
            set
            {
                if (ActionToolTip != value)
                {
                    ActionToolTip = value;
                    OnPropertyChanged(nameof(actionToolTip));
                }
            }
        }


        public int id { get; set; }
        public string name { get; set; }
        public string path { get; set; }
        public string size { get; set; }
        public string time { get; set; }
        public string text { get; set; }
        /// <summary>
        /// 识别结果原文，含分段时间戳，下载 SRT 用
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// Assigns the display strings through the notifying properties; no handler can be attached
        /// yet, so nothing is raised. result is not set here and stays null until assigned, and
        /// text is empty when omitted.
        /// </summary>
        public Recording(int id, string name, string path, string size, string time, string convertStatus, string convertStatusToolTip, string action, string actionToolTip , string text = "")
        {
            this.id = id;
            this.name = name;
            this.path = path;
            this.size = size;
            this.time = time;
            this.convertStatus = convertStatus;
            this.convertStatusToolTip = convertStatusToolTip;
            this.action = action;
            this.actionToolTip = actionToolTip;
            this.text = text;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call makes raising with no subscribers do nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
