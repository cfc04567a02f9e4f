/*
 * Runs scheduled actions on the dispatcher thread by polling a time-ordered queue every 20 ms and
 * firing each entry whose due time has passed. Schedule wraps each task in a DisposableTaskTimer
 * whose tick closure runs the action and then either re-queues the task one period later or
 * disposes it. Disposing removes the task from both scheduleList and pendingTasks. The tick
 * handler, Schedule and disposal all reach pendingTasks under a lock on that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;


namespace QuaraFen.Shared.Services.TaskScheduler
{
	public class HeartBeatTaskScheduler : TaskSchedulerBase, IDispatchTaskScheduler
	{
		private DispatcherTimer heartBeat;

		/// <summary>
		/// Keys are due times compared against DateTime.UtcNow; tasks due at the same instant share
		/// one list.
		/// </summary>
		private SortedList<DateTime, List<ScheduledTask>> pendingTasks;

		[Log(Categories.Timer)]
		public HeartBeatTaskScheduler(IUnityContainer container)
			: base(container)
		{
			this.pendingTasks = new SortedList<DateTime, List<ScheduledTask>>();

			this.heartBeat = new DispatcherTimer();
			// Tasks fire up to one 20 ms interval after their due time, plus any dispatcher delay.
			this.heartBeat.Interval = TimeSpan.FromMilliseconds(20);
			this.heartBeat.Tick += new EventHandler(this.heartBeat_Tick);
			this.heartBeat.Start();
		}

		private void heartBeat_Tick(object sender, EventArgs e)
		{
			DateTime currentTime = DateTime.UtcNow;
			KeyValuePair<DateTime, List<ScheduledTask>>[] pendings;

			lock (this.pendingTasks)
			{
				// TakeWhile relies on SortedList enumerating keys in ascending order, so it stops
				// at the first future key: with keys 10:00:00.000 and 10:00:00.030 and now
				// 10:00:00.020, only the first entry is taken.
				pendings = this.pendingTasks.TakeWhile(pair => pair.Key <= currentTime).ToArray();
				foreach (KeyValuePair<DateTime, List<ScheduledTask>> p in pendings)
				{
					this.pendingTasks.Remove(p.Key);
				}
			}

			if (pendings.Length == 0)
				return;

			// Actions run after the lock is released, so a slow action does not hold pendingTasks,
			// and a periodic re-queue takes the lock itself.
			foreach (KeyValuePair<DateTime, List<ScheduledTask>> pair in pendings)
			{
				foreach (ScheduledTask task in pair.Value)
				{
					(task.DisposableTimer as DisposableTaskTimer).FireTick(pair.Key);
				}
			}
		}

		#region TaskScheduler
		public override IDisposable Schedule<T>(ScheduleTask<T> taskData)
		{
			if (taskData == null)
			{
				throw new ArgumentNullException("taskData");
			}

			ScheduledTask scheduledTask = new ScheduledTask()
			{
				IsPeriodic = taskData.PeriodTimeSpan.HasValue,
			};

			Action<DateTime> tick = (DateTime currentTime) =>
				{
					// A task already taken from the queue may have been disposed before it fires;
					// it is skipped here.
					if (scheduledTask.DisposableTimer.IsDisposed)
					{
						return;
					}

					// Action execute...
					taskData.Action(taskData.Data);

					// The next due time is computed from the due time passed in, not the actual
					// firing time, so the schedule does not drift: due 10:00:00.000 with a 1 s
					// period gives 10:00:01.000 even if it fired at .015.
					if (taskData.PeriodTimeSpan != null)
					{
						List<ScheduledTask> value;
						lock (this.pendingTasks)
						{
							// OK.. let's schedule a next one!
							if (!this.pendingTasks.TryGetValue(currentTime + taskData.PeriodTimeSpan.Value, out value))
							{
								value = new List<ScheduledTask>();
								this.pendingTasks.Add(currentTime + taskData.PeriodTimeSpan.Value, value);
							}
							value.Add(scheduledTask);
						}
					}
					else
					{
						// The tick has already dequeued a one-shot task, so this disposal only
						// removes it from scheduleList.
						scheduledTask.DisposableTimer.Dispose();
					}
				};

			scheduledTask.DisposableTimer = new DisposableTaskTimer(tick, () =>
				{
					OnDisposingDisposableTaskTimer(scheduledTask);
				});

			lock (this.scheduleList)
			{
				scheduleList.Add(scheduledTask);
			}

			lock (this.pendingTasks)
			{
				List<ScheduledTask> value;
				if (!this.pendingTasks.TryGetValue(taskData.StartTime, out value))
				{
					value = new List<ScheduledTask>();
					this.pendingTasks.Add(taskData.StartTime, value);
				}
				value.Add(scheduledTask);
			}

			return scheduledTask.DisposableTimer;
		}

		protected void OnDisposingDisposableTaskTimer(ScheduledTask sender)
		{
			lock (this.scheduleList)
			{
				this.scheduleList.Remove(sender);
			}

			lock (this.pendingTasks)
			{
				var foundList = this.pendingTasks.FirstOrDefault(p => p.Value.Contains(sender));
				// When no list contains the task, FirstOrDefault returns a default pair whose
				// Value is null.
				if (foundList.Value != null)
				{
					// you could synch on list :)
					foundList.Value.Remove(sender);
					if (foundList.Value.Count == 0)
					{
						this.pendingTasks.Remove(foundList.Key);
					}
				}
			}
		}
		#endregion


		protected class DisposableTaskTimer : DisposableTimer
		{
			private bool isDisposed = false;

			private Action<DateTime> tick;

			private Action disposing;

			public override bool IsDisposed
			{
				get { return this.isDisposed; }
			}

			public DisposableTaskTimer(Action<DateTime> tick, Action disposing)
			{
				this.tick = tick;
				this.disposing = disposing;
			}

			/// <summary>
			/// The removal callback runs before isDisposed is set.
			/// </summary>
			public override void Dispose()
			{
				this.disposing();
				this.isDisposed = true;
			}

			/// <summary>
			/// currentTime is the queue key the task was due at, which the tick closure uses to
			/// compute the next period.
			/// </summary>
			public void FireTick(DateTime currentTime)
			{
				if (this.tick != null)
				{
					this.tick(currentTime);
				}
			}
		}
	}

}
