/*
 * Wraps a millisecond count taken from Environment.TickCount, the time since system start, so
 * uptime stamps can be compared, added, subtracted and turned into TimeSpan.
 */
using System;

namespace Dralevio.Common.Tools
{
    public struct r_Uptime
    {
        public readonly int TotalMilliseconds;

        public static r_Uptime Current
        {
            get { return new r_Uptime(Environment.TickCount); }
        }

        public static TimeSpan CurrentTime
        {
            get { return new r_Uptime(Environment.TickCount); }
        }

        public static implicit operator TimeSpan(r_Uptime ar_Uptime)
        {
            return ar_Uptime.Time;
        }

        public static r_Uptime operator +(r_Uptime ar_Left, r_Uptime ar_Right)
        {
            return new r_Uptime(ar_Left.TotalMilliseconds + ar_Right.TotalMilliseconds);
        }

        public static r_Uptime operator -(r_Uptime ar_Left, r_Uptime ar_Right)
        {
            return new r_Uptime(ar_Left.TotalMilliseconds - ar_Right.TotalMilliseconds);
        }

        /// <summary>
        /// TickCount wraps negative after about 24.9 days; in unchecked int arithmetic, the C#
        /// default, the difference stays right for shorter spans. Example: start int.MaxValue - 5
        /// and now int.MinValue + 4 give 10.
        /// </summary>
        public static r_Uptime GetElapsedTime(r_Uptime ar_Start)
        {
            return new r_Uptime(Environment.TickCount - ar_Start.TotalMilliseconds);
        }

        public r_Uptime(int ai_Milliseconds)
        {
            TotalMilliseconds = ai_Milliseconds;
        }

        public TimeSpan Time
        {
            // The product is computed as long, so 1500 ms becomes 15,000,000 ticks without int
            // overflow.
            get { return new TimeSpan(TotalMilliseconds*TimeSpan.TicksPerMillisecond); }
        }

        public double TotalSeconds
        {
            get { return TotalMilliseconds/1000.0; }
        }

        public override string ToString()
        {
            return Time.ToString();
        }
    }
}
