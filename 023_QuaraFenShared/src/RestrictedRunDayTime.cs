/*
 * Holds a Start and End TimeSpan, with no check on their order.
 */
using System;

namespace QuaraFen.Shared
{
    public class RestrictedRunDayTime
    {
        public TimeSpan Start;

        public TimeSpan End;
    }
}
