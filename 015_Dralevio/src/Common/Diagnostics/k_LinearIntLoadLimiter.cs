/*
 * Limits work with a leaky-bucket balance: each load adds its count to mf_LastLoadBalance, and
 * elapsed time drains MaxLoad units per Span. The stored balance is not decayed in place. Every
 * query subtracts the drain since mr_LastLoadTime, and only TryLoad stores the drained value and
 * moves mr_LastLoadTime forward. A balance at or below zero means room is left, and -MaxLoad
 * stands for an empty bucket.
 */
using System;

namespace Dralevio.Common.Diagnostics
{
    public class k_LinearIntLoadLimiter : IWorkLoadLimiter<int>
    {
        private const long ml_TimeAccuracy = 10000; // in ticks
        private readonly int mi_MaxLoad;
        private readonly TimeSpan mr_Span;
        private DateTime mr_LastLoadTime;
        private readonly float mf_SlopePerInterval;
        private volatile float mf_LastLoadBalance;

        public k_LinearIntLoadLimiter(int ai_MaxLoad, TimeSpan ar_Span)
        {
            if (ai_MaxLoad <= 0)
                throw new ArgumentException("Max load must be greater than 0.", "ai_MaxLoad");

            if (ar_Span.Ticks == 0)
                throw new ArgumentException("Span cannot be 0", "ar_Span");
            // Spans shorter than ml_TimeAccuracy (10000 ticks, one millisecond) are refused, and
            // negative spans fail this check too.
            if (ar_Span.Ticks < ml_TimeAccuracy)
                throw new ArgumentException("Span is to small", "ar_Span");

            mi_MaxLoad = ai_MaxLoad;
            mr_Span = ar_Span;
            // This is the drain per 10000 ticks, and GetExpiredBalance multiplies it back, so the
            // drain is MaxLoad * elapsed ticks / Span ticks, e.g. MaxLoad 10 over a 1 s Span
            // drains 5 units in 500 ms.
            mf_SlopePerInterval = ((float)ai_MaxLoad) * ml_TimeAccuracy / ((float)ar_Span.Ticks);
            Reset();
        }

        public int GetLoadBalance(DateTime ar_Time)
        {
            float balance = GetExpiredBalance(ar_Time);
            // Computes 1 minus the drained balance truncated toward zero, e.g. a drained balance
            // of -7.4 gives 1 - (-7) = 8.
            return 1 - (int)(mf_LastLoadBalance - balance);
        }

        public float GetLoadRatio(DateTime ar_Time)
        {
            float balance = GetExpiredBalance(ar_Time);
            // Maps a drained balance between -MaxLoad and 0 onto 0 to 1, e.g. MaxLoad 10 and a
            // balance of -5 give 0.5.
            return ((mf_LastLoadBalance - balance + mi_MaxLoad) / mi_MaxLoad);
        }

        public bool GetOverloaded(DateTime ar_Time)
        {
            float balance = GetExpiredBalance(ar_Time);
            return mf_LastLoadBalance > balance;
        }

        public void Load(int ai_Count, DateTime ar_Time)
        {
            if (!TryLoad(ai_Count, ar_Time))
                throw new k_WorkLoadException<int>(this, (int)mf_LastLoadBalance + mi_MaxLoad, mi_MaxLoad);
        }

        public bool TryLoad(int ai_Count, DateTime ar_Time)
        {
            TimeSpan timeDiff;
            float balance = GetExpiredBalance(ar_Time, out timeDiff);

            // The drain since the last load comes off the stored balance. The first load after
            // Reset measures from DateTime.MinValue, so the balance plunges and the reset below
            // sets it to -MaxLoad, e.g. MaxLoad 10 and then a count of 3 leaves -7 and succeeds.
            mf_LastLoadBalance -= balance;
            // If we didn't have load for a Long time then reset the balance to an empty bucket,
            // which has room for MaxLoad.

            if (timeDiff.Ticks > (mr_Span.Ticks << 1) && mf_LastLoadBalance < -(mi_MaxLoad << 1))
                mf_LastLoadBalance = -mi_MaxLoad;

            mf_LastLoadBalance += ai_Count;
            mr_LastLoadTime = ar_Time;

            // A balance of exactly 0 still counts as success; only a positive balance fails.
            if (mf_LastLoadBalance > 0)
                return false;
            else
                return true;
        }

        #region IWorkLoadLimiter<int> Members

        public TimeSpan Span
        {
            get { return mr_Span; }
        }

        public int MaxLoad
        {
            get { return mi_MaxLoad; }
        }

        public DateTime LastLoadTime
        {
            get { return mr_LastLoadTime; }
        }

        public void Reset()
        {
            mf_LastLoadBalance = 0.0f;
            mr_LastLoadTime = DateTime.MinValue;
        }

        #endregion

        private float GetExpiredBalance(DateTime timeUtc)
        {
            TimeSpan timeDiff;
            return GetExpiredBalance(timeUtc, out timeDiff);
        }
        private float GetExpiredBalance(DateTime timeUtc, out TimeSpan timeDiff)
        {
            timeDiff = timeUtc - mr_LastLoadTime;
            return mf_SlopePerInterval * timeDiff.Ticks / ml_TimeAccuracy;
        }
    }
}
