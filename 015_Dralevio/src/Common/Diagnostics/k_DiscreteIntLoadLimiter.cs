/*
 * Tracks the times of the last MaxLoad + 1 events in a ring buffer and judges load by how long ago
 * the oldest one happened. The list grows by appending until it is full. After that, mi_NIndex
 * walks round it overwriting the oldest entry, so the slot at mi_NIndex always holds the oldest
 * time. TryLoad writes events, and every query compares that slot with a time the caller passes
 * in.
 */
using System;
using System.Collections.Generic;

namespace Dralevio.Common.Diagnostics
{
    public class k_DiscreteIntLoadLimiter : IWorkLoadLimiter<int>
    {
        private readonly TimeSpan mr_Span;
        private readonly List<DateTime> mk_EventTimes;
        private int mi_NIndex;

        public k_DiscreteIntLoadLimiter(int ai_MaxLoad, TimeSpan ar_Span)
        {
            mr_Span = ar_Span;
            // Capacity is the only place the limit is kept: MaxLoad reads it back as Capacity - 1,
            // and the buffer counts as full once it holds one event more than MaxLoad.
            mk_EventTimes = new List<DateTime>(ai_MaxLoad + 1);
            mi_NIndex = 0;
        }

        public TimeSpan Span
        {
            get { return mr_Span; }
        }

        public int MaxLoad
        {
            get { return mk_EventTimes.Capacity - 1; }
        }

        public DateTime LastLoadTime
        {
            get
            {
                if (mk_EventTimes.Count == 0)
                    return DateTime.MinValue;
                if (mk_EventTimes.Count < mk_EventTimes.Capacity)
                    return mk_EventTimes[mk_EventTimes.Count - 1];
                // Once the buffer is full, the newest time sits in the slot just before mi_NIndex,
                // wrapping to the end when mi_NIndex is 0.
                return mk_EventTimes[mi_NIndex > 0 ? (mi_NIndex - 1) : (mk_EventTimes.Count - 1)];
            }
        }

        public void Reset()
        {
            mk_EventTimes.Clear();
            mi_NIndex = 0;
        }

        public int GetLoadBalance(DateTime ar_Time)
        {
            int maxLoad = MaxLoad;
            float ratio = GetLoadRatio(ar_Time);
            if (ratio != Single.PositiveInfinity)
                return (int)((float)maxLoad * ratio);
            return Int32.MaxValue;
        }

        public float GetLoadRatio(DateTime ar_Time)
        {
            if (mk_EventTimes.Count == 0)
                return 0.0f;

            // Example with MaxLoad 4 and Span 10 s: two stored events give 2 / 4 = 0.5, and a full
            // buffer whose oldest event is 20 s old gives 10 / 20 = 0.5. An oldest event at
            // exactly ar_Time gives infinity, which GetLoadBalance turns into Int32.MaxValue.
            TimeSpan span = ar_Time - mk_EventTimes[mi_NIndex];
            if (span.Ticks == 0)
                return Single.PositiveInfinity;

            if (mk_EventTimes.Count != mk_EventTimes.Capacity)
                return ((float)mk_EventTimes.Count) / ((float)MaxLoad);

            return ((float)mr_Span.Ticks) / ((float)span.Ticks);
        }

        public bool GetOverloaded(DateTime ar_Time)
        {
            // True only when MaxLoad + 1 events fall within Span of ar_Time, e.g. with MaxLoad 3
            // and Span 1 s, four events in the last second.
            return (mk_EventTimes.Count == mk_EventTimes.Capacity)
                && (ar_Time - mk_EventTimes[mi_NIndex] <= mr_Span);
        }

        public void Load(int ai_Count, DateTime ar_Time)
        {
            if (!TryLoad(ai_Count, ar_Time))
                throw new k_WorkLoadException<int>(this, MaxLoad + 1, MaxLoad);
        }

        public bool TryLoad(int ai_Count, DateTime ar_Time)
        {
            do
            {
                if (mk_EventTimes.Count < mk_EventTimes.Capacity)
                {
                    mk_EventTimes.Add(ar_Time);
                }
                else
                {
                    mk_EventTimes[mi_NIndex++] = ar_Time;
                    if (mi_NIndex >= mk_EventTimes.Capacity)
                        mi_NIndex = 0;
                }
            } while (--ai_Count > 0);
            return (!GetOverloaded(ar_Time));
        }
    }
}
