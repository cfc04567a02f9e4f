/*
 * Schedules actions to run once or periodically, after a delay or at a point in time. Every
 * Schedule overload reduces its arguments to a UTC start time and an optional period in a
 * ScheduleTask, which the abstract Schedule<T>(ScheduleTask<T>) hands to a derived scheduler.
 * DispatchTaskScheduler runs each task on a DispatcherTimer and records it in the shared
 * scheduleList, which is guarded by locking the list itself. Finished one-shot tasks and disposed
 * tasks are pruned from the list whenever any timer ticks, and disposing the scheduler stops every
 * remaining timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Microsoft.Practices.Composite;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using System.Windows.Threading;

namespace QuaraFen.Shared.Services.TaskScheduler
{
    public abstract class TaskSchedulerBase : ITaskScheduler, IDisposable
    {
        #region Constructing
        /// <summary>
        /// Creates an <see cref="TaskSchedulerBase" />, using the <see cref="IUnityContainer" />.
        /// </summary>
        /// <param name="container">The <see cref="IUnityContainer" /> used to retrieve objects.</param>
        public TaskSchedulerBase(IUnityContainer container)
        {
        }
        #endregion

        #region Methods

        public IDisposable Schedule(DateTime startTime, Action action)
        {
            // The target is converted to UTC and measured against the current UTC time. A local
            // time 30 seconds ahead becomes a 30-second delay, and a past time becomes a negative
            // one. The -1 ms period marks the task as non-periodic.
            return Schedule(startTime.ToUniversalTime() - DateTime.UtcNow, TimeSpan.FromMilliseconds(-1), action);
        }

        public IDisposable Schedule(TimeSpan startTimeSpan, Action action)
        {
            return Schedule(startTimeSpan, TimeSpan.FromMilliseconds(-1), action);
        }

        public IDisposable Schedule(DateTime startTime, TimeSpan periodTimeSpan, Action action)
        {
            return Schedule(startTime.ToUniversalTime() - DateTime.UtcNow, periodTimeSpan, action);
        }

        public IDisposable Schedule(TimeSpan startTimeSpan, TimeSpan periodTimeSpan, Action action)
        {
            // The parameterless action is wrapped to ignore the data argument, which is passed as
            // null.
            return Schedule<object>(startTimeSpan, periodTimeSpan, (o) => action(), null);
        }
        public IDisposable Schedule<T>(DateTime startTime, Action<T> action, T data)
        {
            return Schedule<T>(startTime.ToUniversalTime() - DateTime.UtcNow, TimeSpan.FromMilliseconds(-1), action, data);
        }
        public IDisposable Schedule<T>(TimeSpan startTimeSpan, Action<T> action, T data)
        {
            return Schedule<T>(startTimeSpan, TimeSpan.FromMilliseconds(-1), action, data);
        }
        public IDisposable Schedule<T>(DateTime startTime, TimeSpan periodTimeSpan, Action<T> action, T data)
        {
            return Schedule<T>(startTime.ToUniversalTime() - DateTime.UtcNow, periodTimeSpan, action, data);
        }
        public IDisposable Schedule<T>(TimeSpan startTimeSpan, TimeSpan periodTimeSpan, Action<T> action, T data)
        {
            var taskData = new ScheduleTask<T>
            {
                Action = action,
                Data = data,
                StartTime = DateTime.UtcNow + startTimeSpan,
            };

            // Only a positive period makes the task periodic. Zero or negative periods, including
            // the -1 ms passed by the one-shot overloads, leave PeriodTimeSpan unset.
            if (periodTimeSpan.TotalMilliseconds > 0)
            {
                taskData.PeriodTimeSpan = periodTimeSpan;
            }
            return Schedule<T>(taskData);
        }

        public abstract IDisposable Schedule<T>(ScheduleTask<T> taskData);

        #endregion

        #region Private fields and methods

        protected class ScheduledTask
        {
            public bool IsPeriodic;

            public DisposableTimer DisposableTimer;
        }

        protected class DisposableTimer : IDisposable
        {
            private IDisposable disposable;

            public virtual bool IsDisposed
            {
                // A timer counts as disposed once its wrapped object is released. One built with
                // the parameterless constructor starts out disposed unless a subclass overrides
                // this property.
                get { return disposable == null; }
            }

            public DisposableTimer() { }

            public DisposableTimer(IDisposable disposable)
            {
                this.disposable = disposable;
            }

            public virtual void Dispose()
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                disposable = null;
            }
        }

        protected List<ScheduledTask> scheduleList = new List<ScheduledTask>();

        protected void HandleOrphanedTimers(ScheduledTask task)
        {
            lock (scheduleList)
            {
                // Selects every disposed entry, plus the entry that just fired (matched by timer
                // reference) when it is not periodic. ToArray copies the matches so the list can
                // be changed while iterating.
                var orphaned =
                    scheduleList.Where(t => t.DisposableTimer.IsDisposed || (t.DisposableTimer == task.DisposableTimer && !task.IsPeriodic));
                foreach (var scheduledTask in orphaned.ToArray())
                {
                    if (!scheduledTask.DisposableTimer.IsDisposed)
                    {
                        scheduledTask.DisposableTimer.Dispose();
                    }
                    scheduleList.Remove(scheduledTask);
                }
            }
        }

        public void Dispose()
        {
            lock (scheduleList)
            {
                foreach (var task in scheduleList.ToArray())
                {
                    task.DisposableTimer.Dispose();
                }
                scheduleList.Clear();
            }
        }
        #endregion
    }

    public class DispatchTaskScheduler : TaskSchedulerBase, IDispatchTaskScheduler
    {
        protected class DisposableDispatchTimer : DisposableTimer
        {
            /// <summary>
            /// Access is locked on this instance so that Dispose on one thread and IsDisposed in a
            /// tick handler see a consistent field.
            /// </summary>
            private DispatcherTimer dispatcherTimer;
            public override bool IsDisposed
            {
                get
                {
                    lock(this)
                    {
                        return dispatcherTimer == null;
                    }
                }
            }

            public DisposableDispatchTimer(DispatcherTimer dispatcherTimer)
            {
                this.dispatcherTimer = dispatcherTimer;
            }

            public override void Dispose()
            {
                lock(this)
                {
                    if (dispatcherTimer != null)
                    {
                        dispatcherTimer.Stop();
                    }
                    dispatcherTimer = null;
                }
            }
        }
        
        [Log]
        public DispatchTaskScheduler(IUnityContainer container)
            : base(container)
        {

        }

        public override IDisposable Schedule<T>(ScheduleTask<T> taskData)
        {
            if (taskData == null)
                throw new ArgumentNullException("taskData");

            var scheduledTask = new ScheduledTask
            {
                IsPeriodic = taskData.PeriodTimeSpan.HasValue, 
            };

            // DispatcherTimer raises Tick on the dispatcher of the thread that creates it. This
            // method must therefore be called from a thread with a running dispatcher, and the
            // action runs on that thread.
            var timer = new DispatcherTimer(DispatcherPriority.Normal);
            scheduledTask.DisposableTimer = new DisposableDispatchTimer(timer);
            var startTimeSpan = taskData.StartTime - DateTime.UtcNow;
            // A start time already in the past runs at the next dispatcher opportunity instead of
            // with a negative interval.
            timer.Interval = startTimeSpan > TimeSpan.Zero ? startTimeSpan : TimeSpan.Zero;
            timer.Tick += (s, e) =>
            {
                if (!scheduledTask.DisposableTimer.IsDisposed)
                {
                    taskData.Action(taskData.Data);
                    if (taskData.PeriodTimeSpan.HasValue)
                    {
                        // The first tick waits for the start delay and later ticks wait for the
                        // period: a start 5 s away with a 2 s period fires at about 5, 7 and 9
                        // seconds.
                        timer.Interval = taskData.PeriodTimeSpan.Value;
                    }
                    else
                    {
                        timer.Stop();
                    }
                }
                // Prunes finished and disposed entries. A handle disposed by the caller stops its
                // own timer, so its entry is removed on another task's tick or by the scheduler's
                // Dispose.
                HandleOrphanedTimers(scheduledTask);
            };
            lock (scheduleList)
            {
                scheduleList.Add(scheduledTask);
            }
            timer.Start();
           
            return scheduledTask.DisposableTimer; 
        }
    }
}
