using System.Collections.Generic;
using Xunit;
using 录音转文字.Models;

namespace 录音转文字.Tests
{
    public class RecordingTests
    {
        [Fact]
        public void ListsAreToldOfChangesButNotOfEqualValues()
        {
            Recording recording = new Recording(1, "a.mp3", "C:\\rec\\a.mp3", "1.00MB", "00:01:00", "-1", "待转换", "0", "");
            List<string> changed = new List<string>();
            recording.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            recording.convertStatus = "1";
            recording.convertStatusToolTip = "转换完成";
            recording.action = "1";
            recording.actionToolTip = "已完成";
            recording.convertStatus = "1";
            recording.action = "1";

            Assert.Equal(new[] { "convertStatus", "convertStatusToolTip", "action", "actionToolTip" }, changed);
            Assert.Equal("1", recording.Action);
        }
    }
}
