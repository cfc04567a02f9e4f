/*
 * Runs timed callbacks on one dedicated background thread. Events are kept in a skip list ordered
 * by next run time, and every access to that list locks on it, because AddEvent, RemoveEvent and
 * ContainsEvent can be called from other threads. The worker sleeps until one of three things
 * happens: the earliest event is due, a stop signal arrives, or the list-changed signal reports an
 * edit. It then runs each due event outside the lock and re-inserts periodic ones with an advanced
 * time. The Create methods only build events, so a caller must pass them to AddEvent, and Start
 * must be called before anything executes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dralevio.Collections.Generic;

namespace Dralevio.Common
{
    public class k_Scheduler : IScheduler
    {
        /// <summary>
        /// Sort key for the list: orders by NextRun and breaks ties with a process-wide id taken
        /// from an Interlocked counter, so two events due at the same instant stay distinct keys
        /// and come out in creation order.
        /// </summary>
        public class k_EventEntry : IComparable<k_EventEntry>, IComparable
        {
            private static long ml_NextId = 0;
            private long ml_Id;
            private ISchedulerEvent mk_Event;

            #region Constructors

            public k_EventEntry(ISchedulerEvent ak_SchedulerEvent)
            {
                ml_Id = Interlocked.Increment(ref ml_NextId);
                mk_Event = ak_SchedulerEvent;
            }

            #endregion Constructors

            public ISchedulerEvent Event
            {
                get { return mk_Event; }
            }

            #region IComparable<k_EventEntry> Members

            public int CompareTo(object obj)
            {
                return CompareTo((k_EventEntry)obj);
            }

            public int CompareTo(k_EventEntry ak_Other)
            {
                if (mk_Event.NextRun != ak_Other.Event.NextRun)
                    return (mk_Event.NextRun <= ak_Other.Event.NextRun) ? -1 : 1;

                // Equal NextRun values fall back to the id, so an entry compares equal only to
                // itself; ids 3 and 7 give -4, which puts the older entry first.
                return (int)(ml_Id - ak_Other.ml_Id);
            }

            #endregion IComparable<k_EventEntry> Members

            public override bool Equals(object obj)
            {
                return CompareTo((k_EventEntry)obj) == 0;
            }

            /// <summary>
            /// Hashes by id, which agrees with Equals because equal entries always share an id.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)ml_Id;
            }
        }

        #region Constructors

        public k_Scheduler()
        {
            mk_Events = new k_SkipList<k_EventEntry, object>();
            mk_EventListChangedEvent = new AutoResetEvent(false);
            mk_StopEvent = new AutoResetEvent(false);
        }

        #endregion Constructors

        #region Events

        public event EventExceptionHandler EventException;

        #endregion Events

        private ISortedMap<k_EventEntry, object> mk_Events;
        private Thread mk_Thread;
        private AutoResetEvent mk_EventListChangedEvent;
        private AutoResetEvent mk_StopEvent;

        public void ThreadProc()
        {
            try {
                lock (mk_Events) {
                    // Before the first wait, each entry is brought up to date. SetNextRunToFuture
                    // returns the position to continue from: either the following entry or, when a
                    // stale entry was removed, the iterator returned by Erase.
                    for (var it = mk_Events.Begin; it != mk_Events.End; it = SetNextRunToFuture(it)) 
                        ;
                }

                WaitHandle[] lk_WaitHandles = new WaitHandle[] { mk_StopEvent, mk_EventListChangedEvent };

                // A zero first wait makes WaitAny return at once, so the list is examined before
                // any sleep.
                TimeSpan lk_WaitPeriod = new TimeSpan(0);
                // The product is computed as a long because TicksPerMillisecond is a long; it
                // comes to about 24.8 days.
                const long MAX_WAIT_IN_TICKS = int.MaxValue * TimeSpan.TicksPerMillisecond;

                while (true)
                {
                    // wait for the next event: Start time can be elapsed.
                    int li_Wait = 0;
                    // Clamps long waits, including the TimeSpan.MaxValue set below, to the largest
                    // value WaitAny accepts; after such a timeout the list is simply examined
                    // again.
                    if (lk_WaitPeriod.Ticks > MAX_WAIT_IN_TICKS)
                    {
                        // WaitAny accepts at most int.MaxValue milliseconds
                        li_Wait = WaitHandle.WaitAny(lk_WaitHandles, TimeSpan.FromTicks(MAX_WAIT_IN_TICKS), false);
                    }
                    else
                        li_Wait = WaitHandle.WaitAny(lk_WaitHandles, lk_WaitPeriod, false);

                    // stop?
                    if (li_Wait == 0)
                        break;

                    // Drains due events. Each pass takes the earliest entry and either computes
                    // how long to sleep and leaves, or removes the entry and runs it; a WaitAny
                    // result of 1 (list changed) and a timeout both land here.
                    while (true)
                    {
                        // Checks the stop signal without blocking between events, so a long run of
                        // due events delays Stop by at most the callback in progress.
                        if (mk_StopEvent.WaitOne(0, false))
                            return;

                        k_EventEntry lk_Event = null;

                        lock (mk_Events) {
                            var it = mk_Events.Begin;
                            if (it != mk_Events.End) {
                                KeyValuePair<k_EventEntry, object> lk_Pair = it.Current;
                                lk_Event = lk_Pair.Key;
                            } else {
                                // An empty list waits with -1 ms, which WaitAny treats as
                                // infinite, until AddEvent, RemoveEvent or Stop signals.
                                lk_WaitPeriod = new TimeSpan(0, 0, 0, 0, -1);
                                break;
                            }

                            // time to wait for the next event
                            DateTime ldt_Now = DateTime.UtcNow;
                            // Example: NextRun 12:00:05 and now 12:00:02 give a 3 s wait, and the
                            // loop leaves; a negative result means the event is overdue and runs
                            // now.
                            lk_WaitPeriod = lk_Event.Event.NextRun - ldt_Now;
                            if (lk_WaitPeriod.Ticks >= 0)
                                break;
                            else
                                lk_WaitPeriod = TimeSpan.MaxValue;

                            // erase first element
                            mk_Events.Erase(it);

                            // Periodic entries are re-added only after NextRun is advanced,
                            // because the list's order depends on NextRun; changing it while the
                            // entry is still in the list would break the sort.
                            if (lk_Event.Event.IsPeriodic()) {
                                // update time of event
                                it.Current.Key.Event.IncrementNextRun();
                                mk_Events.Add(it.Current);
                            }
                        }

                        // lock(mk_Events) releases the lock here.

                        if (lk_Event != null) {
                            // execute the event outside a lock.
                            try {
                                // Runs without holding the lock, so callbacks may add or remove
                                // events and other threads are not blocked while a synchronous
                                // callback runs.
                                lk_Event.Event.Execute();
                            } catch (Exception lk_Exception) {
                                // A failing callback is reported, and the loop goes on to the next
                                // event.
                                OnEventException(this, lk_Event.Event, lk_Exception);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Clears the thread reference so IsRunning reports false once the worker has died,
                // then lets the exception propagate.
                mk_Thread = null;
                throw;
            }
        }

        #region Events

        public delegate void EventExceptionHandler(IScheduler ak_Scheduler, ISchedulerEvent ak_Event, Exception ak_Exception);

        /// <summary>
        /// Shared reporter for the worker loop and for the asynchronous events created here.
        /// Exceptions from subscribers are swallowed so that reporting cannot end the worker
        /// thread.
        /// </summary>
        private void OnEventException(IScheduler ak_Scheduler, ISchedulerEvent ak_Event, Exception ak_Exception)
        {
            if (EventException != null) {
                try {
                    EventException(ak_Scheduler, ak_Event, ak_Exception);
                } catch {
                    // mask all exceptions from inside event handler
                }
            }
        }

        #endregion Events

        /// <summary>
        /// Changes an entry's time by erasing it, updating it and adding it back, so the entry is
        /// re-sorted; returns the position that Erase returned.
        /// </summary>
        private k_Iterator<KeyValuePair<k_EventEntry, object>> SetEventTime(k_Iterator<KeyValuePair<k_EventEntry, object>> ak_EventIter, DateTime ar_NextRun)
        {
            var lk_Return = mk_Events.Erase(ak_EventIter);
            KeyValuePair<k_EventEntry, object> lk_Pair = ak_EventIter.Current;
            lk_Pair.Key.Event.NextRun = ar_NextRun;
            mk_Events.Add(lk_Pair);
            return lk_Return;
        }

        /// <summary>
        /// Brings one stale entry forward. Example: interval 60 s, NextRun 12:00:00, now
        /// 12:00:00.5; the shifted now is 11:59:59.5, so the entry is kept and runs at once. With a
        /// 5 s interval no shift applies, so the same entry is erased. If periodic, it is advanced
        /// through IncrementNextRunFromNow and re-added; if not, it is dropped.
        /// </summary>
        private k_Iterator<KeyValuePair<k_EventEntry, object>> SetNextRunToFuture(k_Iterator<KeyValuePair<k_EventEntry, object>> ak_EventIter)
        {
            KeyValuePair<k_EventEntry, object> lk_Pair = ak_EventIter.Current;
            ISchedulerEvent lk_Event = lk_Pair.Key.Event;

            // for intervals of 10 seconds or more, shift "now" one second into the past
            DateTime ldt_ShiftedNow = DateTime.UtcNow;
            if (lk_Event.Interval >= new TimeSpan(0, 0, 10))
                ldt_ShiftedNow = ldt_ShiftedNow.AddSeconds(-1);

            // don't modify a valid event
            if (lk_Event.NextRun >= ldt_ShiftedNow)
                return ++ak_EventIter;

            var lk_Return = mk_Events.Erase(ak_EventIter);

            if (lk_Event.IsPeriodic()) {
                lk_Event.IncrementNextRunFromNow(ldt_ShiftedNow);
                mk_Events.Add(lk_Pair);
            }
            return lk_Return;
        }

        #region IScheduler Members

        public bool IsRunning
        {
            get { return mk_Thread != null; }
        }

        /// <summary>
        /// The event's own SetNextRunToFuture decides first; when it returns false, the event is
        /// quietly not scheduled. Signaling afterwards makes the worker recompute its wait, since
        /// the new event may be due before the one it is sleeping on.
        /// </summary>
        public void AddEvent(ISchedulerEvent ak_Event)
        {
            if (!ak_Event.SetNextRunToFuture())
                return;

            lock (mk_Events) {
                mk_Events.Add(new k_EventEntry(ak_Event), null);
            }
            mk_EventListChangedEvent.Set();
        }

        public ICallbackSchedulerEvent CreateDailyEvent(TimerCallback ak_Handler, object ak_State, TimeSpan ar_TimeOfDayUtc)
        {
            return CreateDailyEvent(ak_Handler, ak_State, ar_TimeOfDayUtc, false, 1);
        }

        public ICallbackSchedulerEvent CreateDailyEvent(TimerCallback ak_Handler, object ak_State, TimeSpan ar_TimeOfDayUtc, bool ab_Asynchronous, int ai_MaxParallelCalls)
        {
            // The interval is one day, and the first NextRun is today's UTC date plus the given
            // time of day, which may already be past.
            k_SchedulerEvent lk_Event = new k_SchedulerEvent(ak_Handler, ak_State, new TimeSpan(1, 0, 0, 0), DateTime.UtcNow.Date.Add(ar_TimeOfDayUtc), ab_Asynchronous, ai_MaxParallelCalls);
            // Subscribing routes exceptions from thread-pool calls to this scheduler's
            // EventException; those reports carry null as the scheduler.
            lk_Event.EventException += OnEventException;
            return lk_Event;
        }

        public ICallbackSchedulerEvent CreateOneTimeEvent(TimerCallback ak_Handler, object ak_State, DateTime ar_TimeUtc)
        {
            return CreateOneTimeEvent(ak_Handler, ak_State, ar_TimeUtc, false, 1);
        }

        public ICallbackSchedulerEvent CreateOneTimeEvent(TimerCallback ak_Handler, object ak_State, DateTime ar_TimeUtc, bool ab_Asynchronous, int ai_MaxParallelCalls)
        {
            // The interval is -10000 ticks, which is minus one millisecond.
            k_SchedulerEvent lk_Event = new k_SchedulerEvent(ak_Handler, ak_State, new TimeSpan(-10000), ar_TimeUtc, ab_Asynchronous, ai_MaxParallelCalls);
            lk_Event.EventException += OnEventException;
            return lk_Event;
        }

        public ICallbackSchedulerEvent CreatePeriodicEvent(TimerCallback ak_Handler, object ak_State, DateTime ar_StartTimeUtc, TimeSpan ar_Period)
        {
            return CreatePeriodicEvent(ak_Handler, ak_State, ar_StartTimeUtc, ar_Period, false, 1);
        }

        public ICallbackSchedulerEvent CreatePeriodicEvent(TimerCallback ak_Handler, object ak_State, DateTime ar_StartTimeUtc, TimeSpan ar_Period, bool ab_Asynchronous, int ai_MaxParallelCalls)
        {
            k_SchedulerEvent lk_Event = new k_SchedulerEvent(ak_Handler, ak_State, ar_Period, ar_StartTimeUtc, ab_Asynchronous, ai_MaxParallelCalls);
            lk_Event.EventException += OnEventException;
            return lk_Event;
        }

        /// <summary>
        /// Matches by reference to the event object rather than by entry equality, because callers
        /// hold the event, not its entry.
        /// </summary>
        public bool ContainsEvent(ISchedulerEvent ak_Event)
        {
            lock (mk_Events) {
                foreach (k_EventEntry lk_Entry in mk_Events.Keys) {
                    if (ReferenceEquals(lk_Entry.Event, ak_Event))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removes only the first entry holding this exact event object, then wakes the worker so
        /// it recomputes its wait.
        /// </summary>
        public bool RemoveEvent(ISchedulerEvent ak_Event)
        {
            lock (mk_Events) {
                for (k_Iterator<KeyValuePair<k_EventEntry, object>> it = mk_Events.Begin, end = mk_Events.End; it != end; it++) {
                    if (ReferenceEquals(it.Current.Key.Event, ak_Event)) {
                        mk_Events.Erase(it);
                        mk_EventListChangedEvent.Set();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing when a worker reference already exists, so repeated calls create one
        /// thread.
        /// </summary>
        public void Start()
        {
            if (mk_Thread == null) {
                mk_Thread = new Thread(ThreadProc);
                mk_Thread.Name = "Scheduler";
                mk_Thread.Start();
            }
        }

        /// <summary>
        /// Signals stop and waits up to 30 seconds for the worker to finish its current callback
        /// before aborting it.
        /// </summary>
        public void Stop()
        {
            if (mk_Thread != null) {
                mk_StopEvent.Set();
                if (!mk_Thread.Join(30000))
                    mk_Thread.Abort();
                mk_Thread = null;
            }
        }

        #endregion IScheduler Members
    }
}
