using System;
using System.Threading;

namespace Dralevio.Common
{
    /// <summary>
    /// Runs events at their times on a worker thread.
    /// </summary>
    public interface IScheduler
    {
        bool IsRunning { get; }
        void Start();
        void Stop();
        void AddEvent(ISchedulerEvent ak_Event);
        bool RemoveEvent(ISchedulerEvent ak_Event);
        ICallbackSchedulerEvent CreatePeriodicEvent(TimerCallback ak_Handler, object ak_State, DateTime ar_StartTimeUtc, TimeSpan ar_Period, bool ab_Asynchronous, int ai_MaxParallelCalls);
    }

    /// <summary>
    /// An event that runs at NextRun (UTC) and then every Interval; a negative Interval runs once.
    /// </summary>
    public interface ISchedulerEvent
    {
        TimeSpan Interval { get; }
        DateTime NextRun { get; set; }
        void Execute();
    }

    public interface ICallbackSchedulerEvent : ISchedulerEvent
    {
        object State { get; set; }
    }

    public static class ISchedulerExt
    {
        public static ICallbackSchedulerEvent AddPeriodicEvent(this IScheduler ak_Scheduler, TimerCallback ak_Handler, object ak_State, DateTime ar_StartTimeUtc, TimeSpan ar_Period)
        {
            return AddPeriodicEvent(ak_Scheduler, ak_Handler, ak_State, ar_StartTimeUtc, ar_Period, false, 1);
        }

        public static ICallbackSchedulerEvent AddPeriodicEvent(this IScheduler ak_Scheduler, TimerCallback ak_Handler, object ak_State, DateTime ar_StartTimeUtc, TimeSpan ar_Period, bool ab_Asynchronous, int ai_MaxParallelCalls)
        {
            ICallbackSchedulerEvent lk_Event = ak_Scheduler.CreatePeriodicEvent(ak_Handler, ak_State, ar_StartTimeUtc, ar_Period, ab_Asynchronous, ai_MaxParallelCalls);
            ak_Scheduler.AddEvent(lk_Event);
            return lk_Event;
        }
    }

    public static class ISchedulerEventExt
    {
        public static bool IsPeriodic(this ISchedulerEvent ak_Event)
        {
            return ak_Event.Interval > TimeSpan.Zero;
        }

        public static void IncrementNextRun(this ISchedulerEvent ak_Event)
        {
            ak_Event.NextRun += ak_Event.Interval;
        }

        /// <summary>
        /// Moves NextRun on by whole intervals to the first run after the given time.
        /// </summary>
        public static void IncrementNextRunFromNow(this ISchedulerEvent ak_Event, DateTime ar_NowUtc)
        {
            if (ak_Event.NextRun > ar_NowUtc)
                return;
            long ll_Intervals = (ar_NowUtc - ak_Event.NextRun).Ticks / ak_Event.Interval.Ticks + 1;
            ak_Event.NextRun += TimeSpan.FromTicks(ak_Event.Interval.Ticks * ll_Intervals);
        }

        /// <summary>
        /// A run missed by less than a second is still due. A periodic event further behind moves
        /// on to its next run; a one-time event that far behind has no future run (false).
        /// </summary>
        public static bool SetNextRunToFuture(this ISchedulerEvent ak_Event)
        {
            DateTime ldt_Now = DateTime.UtcNow.AddSeconds(-1);
            if (ak_Event.NextRun >= ldt_Now)
                return true;
            if (!ak_Event.IsPeriodic())
                return false;
            ak_Event.IncrementNextRunFromNow(ldt_Now);
            return true;
        }
    }
}
