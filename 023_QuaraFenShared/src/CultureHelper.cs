/*
 * Converts between UTC and the machine's local time zone; each method overwrites the input's Kind
 * before converting, so the value's own Kind is ignored.
 */
using System;
using QuaraFen.Shared;

namespace QuaraFen.Shared
{
    public class CultureHelper
    {
        public static DateTime ConvertToLocalTime(DateTime utcDateTime)
        {
            DateTime tmp = DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
            return TimeZoneInfo.ConvertTime(tmp, TimeZoneInfo.Local);
        }

        public static DateTime ConvertToUtcTime(DateTime localTime)
        {
            DateTime tmp = DateTime.SpecifyKind(localTime, DateTimeKind.Local);
            return TimeZoneInfo.ConvertTime(tmp, TimeZoneInfo.Utc);
        }
    }
}
