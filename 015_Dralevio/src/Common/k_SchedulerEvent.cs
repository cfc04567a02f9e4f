/*
 * Wraps a TimerCallback with its state, interval and next run time for k_Scheduler. Execute either
 * calls the handler on the caller's thread, letting exceptions reach the caller, or queues it on
 * the ThreadPool. A lock-guarded counter keeps the number of queued calls within the configured
 * maximum. Exceptions on pool threads go to EventException with a null scheduler and are then
 * swallowed.
 */
using System;
using System.Threading;

namespace Dralevio.Common 
{
    #region k_SchedulerEvent

    public class k_SchedulerEvent : ICallbackSchedulerEvent 
    {
        protected readonly TimerCallback mk_Handler;
        protected readonly bool mb_Asynchonous;
        protected readonly int mi_MaxParallelCalls;
        protected int mi_ParallelCalls;
        /// <summary>
        /// Set by k_Scheduler's Create methods; stays null for events built directly.
        /// </summary>
        internal k_Scheduler.EventExceptionHandler EventException;

        #region Constructors

        public k_SchedulerEvent(TimerCallback ak_Handler, object ak_State, TimeSpan ar_Interval, DateTime ar_NextRun) : this(ak_Handler, ak_State, ar_Interval, ar_NextRun, false, 1)
        {
        }

        protected object mk_ParallelCallLock = new Object();

        public k_SchedulerEvent(TimerCallback ak_Handler, object ak_State, TimeSpan ar_Interval, DateTime ar_NextRun, bool ab_Asynchonous, int ai_MaxParallelCalls)
        {
            mk_Handler = ak_Handler;
            mb_Asynchonous = ab_Asynchonous;
            mi_MaxParallelCalls = ai_MaxParallelCalls;

            State = ak_State;
            Interval = ar_Interval;
            NextRun = ar_NextRun;
        }

        #endregion Constructors

        protected void ThreadPoolCallback(object ak_State)
        {
            try
            {
                mk_Handler(ak_State);              
            }
            catch (Exception e)
            {
                if (EventException != null) 
                {
                    try {
                        EventException(null, this, e);
                    } catch {
                        // mask all exceptions from inside event handler
                    }
                }
            }
            // Runs after the handler whether or not it failed, freeing the slot taken in Execute.
            lock (mk_ParallelCallLock)
                mi_ParallelCalls--;
        }

        #region ISchedulerEvent Members

        public TimeSpan Interval { get; private set; }

        public DateTime NextRun { get; set; }

        public object State { get;set; }

        public void Execute()
        {
            if (!mb_Asynchonous)
            {
                mk_Handler(State);
            }
            else
            {
                lock (mk_ParallelCallLock)
                {
                    // At the limit this run is skipped, not queued for later: with a maximum of 1
                    // and the previous call still busy, nothing happens.
                    if (mi_ParallelCalls >= mi_MaxParallelCalls)
                        return;
                    mi_ParallelCalls++;
                }

                ThreadPool.QueueUserWorkItem(ThreadPoolCallback, State);
            }
        }

        #endregion ISchedulerEvent Members
    }

    #endregion k_SchedulerEvent
}
