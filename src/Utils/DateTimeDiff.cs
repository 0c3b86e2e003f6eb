/*
 * Counts whole elapsed days between two times, truncated toward zero.
 */
using System;

namespace 录音转文字.Utils
{
    public class DateTimeDiff
    {
        public static int DiffDays(DateTime startTime, DateTime endTime)
        {
            return (endTime - startTime).Days;
        }
    }
}
