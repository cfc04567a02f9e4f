using System;
using QuaraFen.Shared;

namespace QuaraFen.Shared
{
    public class CultureHelper
    {
        public static DateTime ConvertToLocalTime(DateTime utcDateTime)
        {
            // The input's Kind is overwritten with Utc, so a value that is already local is
            // shifted again.
            DateTime tmp = DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
            DateTime d2 = TimeZoneInfo.ConvertTime(tmp, TimeZoneInfo.Local);
            return d2;
        }

        public static DateTime ConvertToUtcTime(DateTime localTime)
        {
            // Likewise the Kind is forced to Local before converting, whatever the caller passed.
            DateTime tmp = DateTime.SpecifyKind(localTime, DateTimeKind.Local);
            DateTime d2 = TimeZoneInfo.ConvertTime(tmp, TimeZoneInfo.Utc);
            return d2;
        }
    }
}
