/*
 * Checks that Recording raises PropertyChanged only for real changes, and that SrtUtil.ToSrt
 * numbers its cues and converts each segment's times.
 */
using System;
using System.Collections.Generic;
using Xunit;
using 录音转文字.Models;
using 录音转文字.Utils;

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

            // There are six assignments, but the last two repeat values already set, so only four
            // change notifications are expected.
            recording.convertStatus = "1";
            recording.convertStatusToolTip = "转换完成";
            recording.action = "1";
            recording.actionToolTip = "已完成";
            recording.convertStatus = "1";
            recording.action = "1";

            Assert.Equal(new[] { "convertStatus", "convertStatusToolTip", "action", "actionToolTip" }, changed);
            // Action reads the value that was assigned through action.
            Assert.Equal("1", recording.Action);
        }

        // 下载 SRT：识别结果的每段一条字幕，时间轴取自分段时间戳
        [Fact]
        public void SubtitlesTakeTheirTimesFromTheResult()
        {
            string srt = SrtUtil.ToSrt("[0:0.020,0:2.380]  大家好\n[1:2.5,61:0.000]  再见\n");

            // "1:2.5" is 62.5 s and "61:0.000" is 3660 s; the two closing empty entries come from
            // each cue's blank line and the final newline that AppendLine writes.
            Assert.Equal(string.Join(Environment.NewLine, "1", "00:00:00,020 --> 00:00:02,380", "大家好", "",
                "2", "00:01:02,500 --> 01:01:00,000", "再见", "", ""), srt);
        }
    }
}
