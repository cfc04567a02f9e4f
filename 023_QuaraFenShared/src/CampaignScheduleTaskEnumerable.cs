/*
 * Walks one task's successive runs from a given moment. For each step it asks the task for the
 * next run at or after a scan time, then moves the scan time past that run and its pause. The
 * enumerable holds only the task and the start moment, so every enumeration starts afresh from
 * minStartTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared
{
    public class CampaignScheduleTaskInfoEnumerator : IEnumerator<CampaignScheduleTaskInfo>
    {
        private Task task;

        private DateTime minStartTime;

        /// <summary>
        /// Latest moment a run may start. This is the task's own end, or 730 days after
        /// minStartTime for a task with no end.
        /// </summary>
        private DateTime EndTime;

        private CampaignScheduleTaskInfo currentResult;

        private DateTime currentScanTime;

        private bool reachedEnd = true;

        public CampaignScheduleTaskInfoEnumerator(Task task, DateTime minStartTime)
        {
            this.task = task;
            this.minStartTime = minStartTime;
            this.Reset();
        }

        public CampaignScheduleTaskInfo Current
        {
            get { return currentResult; }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            if (reachedEnd) return false;

            this.currentResult = this.task.GetTaskResult(this.currentScanTime, Task.SearchDirection.Next);

            // Enumeration stops when there is no further run or the next run starts after EndTime;
            // Current is then null.
            if (this.currentResult == null || this.currentResult .StartTime > this.EndTime)
            {
                this.currentResult = null;
                this.reachedEnd = true;
            }
            else
            {
                // Example: a run from 10:00 to 10:05 with a 1 minute interval moves the next scan
                // to 10:06, which is the start of the following run.
                this.currentScanTime = this.currentResult.EndTime + this.task.Interval;
            }

            return !this.reachedEnd;
        }

        public void Reset()
        {
            // A task with zero duration yields no runs at all.
            this.reachedEnd = (this.task.Duration.Ticks == 0);
            this.currentResult = null;
            this.currentScanTime = minStartTime;

            if (this.task.EndTime != null)
                this.EndTime = this.task.EndTime.Value;
            else
                this.EndTime = minStartTime.AddDays(365 * 2);
        }
    }

    public class CampaignScheduleTaskInfoEnumerable : IEnumerable<CampaignScheduleTaskInfo>
    {
        private readonly Task task;

        private readonly DateTime minStartTime;

        public CampaignScheduleTaskInfoEnumerable(Task task, DateTime minStartTime)
        {
            this.task = task;
            this.minStartTime = minStartTime;
        }
        public CampaignScheduleTaskInfoEnumerable(PlaylistItem item, DateTime minStartTime)
            : this(Task.FromPlaylistItem(item), minStartTime)
        {
        }

        public IEnumerator<CampaignScheduleTaskInfo> GetEnumerator()
        {
            return new CampaignScheduleTaskInfoEnumerator(task, minStartTime);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
