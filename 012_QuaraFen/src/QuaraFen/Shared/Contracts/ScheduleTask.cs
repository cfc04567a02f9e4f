/*
 * Action to run with its data at a start time, optionally repeating by a period.
 */
using System;

namespace QuaraFen.Shared.Contracts
{
    public class ScheduleTask<T>
    {
        public Action<T> Action;
        public T Data;
        public DateTime StartTime;
        public TimeSpan? PeriodTimeSpan;
    }
}
