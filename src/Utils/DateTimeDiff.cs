using System;

namespace 录音转文字.Utils
{
    public class DateTimeDiff
    {
        public static int DiffDays(DateTime startTime, DateTime endTime)
        {
            TimeSpan spanNew = new TimeSpan(endTime.Ticks);
            TimeSpan spanOld = new TimeSpan(startTime.Ticks);
            TimeSpan span = spanNew - spanOld;
            return span.Days;
        }
    }
}
