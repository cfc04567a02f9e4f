/*
 * Turns a playlist item's start and end conditions into a repeating schedule and answers where its
 * runs fall in time. FromPlaylistItem derives the first start, an optional end, the forbidden
 * weekdays, a daily window, the run length and the pause. GetTaskResult then finds the run at,
 * after or before a moment, recursing forward when the moment falls in a gap. Runs repeat every
 * Duration plus Interval, counted from StartTime, from each day's window start, or from the first
 * day of each stretch of allowed weekdays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralevio.Longinus.Server.Components.QuaraFen;


namespace QuaraFen.Shared
{
    public class Task
    {
        public PlaylistItem PlayListItem;

        public DateTime StartTime;

        /// <summary>
        /// Null means the task never ends; the value comes from the end condition's date or from
        /// the repeat count.
        /// </summary>
        public DateTime? EndTime;

        public int? Occurrences;

        /// <summary>
        /// Days on which no run is placed; if all seven are listed, GetTaskResult returns null.
        /// </summary>
        public DayOfWeek[] ForbiddenWeekDays;

        public TimeSpan Duration;

        /// <summary>
        /// Pause between the end of one run and the start of the next; Duration plus Interval is
        /// the repeat period.
        /// </summary>
        public TimeSpan Interval;

        /// <summary>
        /// Daily window for runs; null unless both conditions give a time of day.
        /// </summary>
        public RestrictedRunDayTime RestrictedRunDayTime;

        public static Task FromPlaylistItem(PlaylistItem playListItem)
        {
            // The first start is the start condition's date, or now, moved into an allowed weekday
            // and time window.
            var start = CampaignScheduleTaskCreator.GetFirstCampaignStartTime(playListItem.StartCondition,
                                                                              playListItem.EndCondition);
            DateTime? end = null;
            if (playListItem.EndCondition.DateTime != null)
            {
                end = playListItem.EndCondition.DateTime.Value;
            }

            // Get restricted run days and daytimes
            RestrictedRunDayTime restrictedRunDayTime = null;
            if (playListItem.StartCondition.TimeOfDay != null && playListItem.EndCondition.TimeOfDay != null)
            {
                restrictedRunDayTime = new RestrictedRunDayTime()
                                           {
                                               Start = TimeSpan.FromSeconds(playListItem.StartCondition.TimeOfDay.Value),
                                               End = TimeSpan.FromSeconds(playListItem.EndCondition.TimeOfDay.Value),
                                           };
            }

            // Every weekday whose flag is missing from the start condition becomes forbidden.
            var forbiddenWeekDays = new List<DayOfWeek>();
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Monday))
                forbiddenWeekDays.Add(DayOfWeek.Monday);
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Tuesday))
                forbiddenWeekDays.Add(DayOfWeek.Tuesday);
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Wednesday))
                forbiddenWeekDays.Add(DayOfWeek.Wednesday);
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Thursday))
                forbiddenWeekDays.Add(DayOfWeek.Thursday);
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Friday))
                forbiddenWeekDays.Add(DayOfWeek.Friday);
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Saturday))
                forbiddenWeekDays.Add(DayOfWeek.Saturday);
            if (!playListItem.StartCondition.Weekday.HasFlag(Weekday.Sunday))
                forbiddenWeekDays.Add(DayOfWeek.Sunday);

            int? occurences = null;

            //calculate duration of campaign
            var duration = 0D;
            // Run length in seconds. It is zero with no campaign, and the campaign's own duration
            // when it has no channels. Otherwise it is the largest end offset among the items of
            // all channel playlists, with a missing offset counting as zero.
            if (playListItem.CampaignItem == null)
                duration = 0D;
            else if (playListItem.CampaignItem.Channels == null)
                duration = playListItem.CampaignItem.Duration;
            else
            {
                foreach (var channel in playListItem.CampaignItem.Channels)
                {
                    if (channel.Playlist != null && channel.Playlist.PlaylistItems != null)
                        foreach (var campaignItem in channel.Playlist.PlaylistItems)
                        {
                            duration = Math.Max(duration, campaignItem.EndCondition.OffsetInSeconds != null ? campaignItem.EndCondition.OffsetInSeconds.Value : 0);
                        }
                }
            }
            // Truncates to tenths of a second: 12.37 s becomes 123 tenths, which is 12.3 s.
            var deciSecDuration = (int)(duration * 10);
            var tsDuration = TimeSpan.FromSeconds(deciSecDuration / 10D);
            var interval = TimeSpan.Zero;
            // A pause given in tenths of a second takes precedence over an interval in seconds; 25
            // tenths gives 2.5 s. With neither, runs follow each other directly.
            if (playListItem.StartCondition.PauseInDeciSeconds != null)
            {
                interval = TimeSpan.FromSeconds(playListItem.StartCondition.PauseInDeciSeconds.Value / 10D); //split in deciseconds
            }
            else if (playListItem.StartCondition.RecurrenceIntervalInSeconds != null)
            {
                interval = TimeSpan.FromSeconds(playListItem.StartCondition.RecurrenceIntervalInSeconds.Value);
            }

            // A positive repeat count replaces any end date. With 3 repeats, 30 s runs and a 10 s
            // pause, the end is start plus 120 s.
            if (playListItem.RepeatCount > 0)
            {
                occurences = playListItem.RepeatCount;
                var total = tsDuration + interval;
                end = start + TimeSpan.FromTicks(total.Ticks * occurences.Value);
            }

            return new Task
                       {
                           PlayListItem = playListItem,
                           StartTime = start,
                           EndTime = end,
                           Occurrences = occurences,
                           ForbiddenWeekDays = forbiddenWeekDays.ToArray(),
                           Duration = tsDuration,
                           Interval = interval,
                           RestrictedRunDayTime = restrictedRunDayTime
                       };
        }

        /// <summary>
        /// With a daily window, the end moves to the window's close on the end date. A task ending
        /// at 09:30 with a window closing at 18:00 ends at 18:00 that day.
        /// </summary>
        public DateTime? GetEndTime()
        {
            if (!EndTime.HasValue) return null;
            return this.RestrictedRunDayTime != null
                ? (DateTime?)(EndTime.Value.Date + this.RestrictedRunDayTime.End)
                : (DateTime?)EndTime;
        }

        /// <summary>
        /// True when the run containing start, or the first run after it, begins before end.
        /// </summary>
        public bool HasResultsForInterval(DateTime start, DateTime end)
        {
            var result = GetTaskResult(start, SearchDirection.Next);
            if (result == null)
                return false;

            return result.StartTime < end;
        }

        /// <summary>
        /// None returns only a run that contains date; Next returns that run or the first later
        /// one. Previous moves date back out of forbidden days and closed hours, and in the
        /// unrestricted case out of the time after the end. It then returns the run counted at that
        /// moment. Returns null when no run fits.
        /// </summary>
        public CampaignScheduleTaskInfo GetTaskResult(DateTime date, SearchDirection searchDirection = SearchDirection.None)
        {
            TimeSpan recurrence = this.Duration + this.Interval;
            // The period is the divisor below; with a zero period no run can be counted, so the
            // method returns null.
            if (recurrence.Ticks == 0)
                return null;

            // Only Next may move an early date forward to StartTime.
            if (date < this.StartTime)
            {
                if (searchDirection == SearchDirection.Next) date = this.StartTime;
                else return null;
            }
            var end = GetEndTime();

            if (this.ForbiddenWeekDays.Length == 7)
                return null;

            // With no day or time limits, runs repeat every period counted from StartTime.
            if (this.RestrictedRunDayTime == null && (this.ForbiddenWeekDays == null || this.ForbiddenWeekDays.Length == 0))
            {
                // No restrictions with forbiddenWeekDays RestrictedRunDayTime
                if (end.HasValue && date > end.Value)
                {
                    if (searchDirection == SearchDirection.Previous)
                    {
                        date = (end.Value).AddSeconds(-1);
                    }
                    else
                    {
                        return null;
                    }
                }

                var offset = date - this.StartTime;
                // Example: StartTime 08:00, 5 min runs and a 10 min pause give a 15 min period.
                // Date 08:37 is 37 min in, so this is run 2, spanning 08:30 to 08:35. Since 08:37
                // lies after it, None returns null, Next recurses from 08:45 and Previous returns
                // the 08:30 run.
                var occurences = offset.Ticks / recurrence.Ticks;
                var iStart = this.StartTime + TimeSpan.FromTicks(occurences * recurrence.Ticks);
                var iEnd = iStart + this.Duration;
                // The last run is cut short at the task's end.
                if (end.HasValue && iEnd > end.Value) iEnd = end.Value;

                if (date > iEnd)
                {
                    if (searchDirection == SearchDirection.None)
                        return null;

                    if (searchDirection == SearchDirection.Next)
                        return GetTaskResult(iStart + recurrence, SearchDirection.Next);
                }

                return new CampaignScheduleTaskInfo
                           {
                               StartTime = iStart,
                               EndTime = iEnd,
                               Campaign = this.PlayListItem.CampaignItem,
                               Priority = this.PlayListItem.Priority
                           };
            }

            if (this.ForbiddenWeekDays != null && this.ForbiddenWeekDays.Contains(date.DayOfWeek))
            {
                if (searchDirection == SearchDirection.None)
                    return null;

                // Jump to next/previous available weekday
                if (searchDirection == SearchDirection.Next)
                {
                    // Steps to midnight of each following day until one is allowed; the all-days
                    // check above guarantees this happens within a week.
                    while (this.ForbiddenWeekDays.Contains(date.DayOfWeek))
                    {
                        date = date.Date.AddDays(1);
                    }

                    if (end.HasValue && date > end.Value)
                        return null;
                }

                else if (searchDirection == SearchDirection.Previous)
                {
                    while (this.ForbiddenWeekDays.Contains(date.DayOfWeek))
                    {
                        // Steps back to the last second of each preceding day until that day is
                        // allowed.
                        date = date.Date.AddSeconds(-1);
                    }

                    if (date < this.StartTime)
                    {
                        return null;
                    }
                }
            }

            if (this.RestrictedRunDayTime != null)
            {
                // Outside the daily window, Next moves to the next window start and Previous to
                // the last second of the previous window; both then skip forbidden days.
                if (date.TimeOfDay < this.RestrictedRunDayTime.Start || date.TimeOfDay >= this.RestrictedRunDayTime.End)
                {
                    if (searchDirection == SearchDirection.None)
                        return null;

                    if (searchDirection == SearchDirection.Next)
                    {
                        if (date.TimeOfDay < this.RestrictedRunDayTime.Start)
                        {
                            date = date.Date + this.RestrictedRunDayTime.Start;
                        }
                        else if (date.TimeOfDay >= this.RestrictedRunDayTime.End)
                        {
                            date = date.Date + this.RestrictedRunDayTime.Start;
                            date = date.AddDays(1);
                        }

                        while (this.ForbiddenWeekDays != null && this.ForbiddenWeekDays.Contains(date.DayOfWeek))
                        {
                            date = date.Date.AddDays(1) + this.RestrictedRunDayTime.Start;
                        }

                        if (end.HasValue && date > end.Value)
                            return null;
                    }

                    else if (searchDirection == SearchDirection.Previous)
                    {
                        if (date.TimeOfDay < this.RestrictedRunDayTime.Start)
                        {
                            date = date.AddDays(-1);
                            // Before opening time, the latest usable moment is the last second of
                            // yesterday's window.
                            date = date.Date + this.RestrictedRunDayTime.End - TimeSpan.FromSeconds(1);
                        }
                        else if (date.TimeOfDay >= this.RestrictedRunDayTime.End)
                        {
                            date = date.Date + this.RestrictedRunDayTime.End - TimeSpan.FromSeconds(1);
                        }

                        while (this.ForbiddenWeekDays != null && this.ForbiddenWeekDays.Contains(date.DayOfWeek))
                        {
                            date = date.Date.AddDays(-1) + this.RestrictedRunDayTime.End - TimeSpan.FromSeconds(1);
                        }

                        if (date < this.StartTime)
                            return null;
                    }
                }
            }

            // ForbiddenWeekDays with RestrictedRunDayTime
            if (this.RestrictedRunDayTime != null)
            {
                // Counting restarts each day at the window start. Example: window opening at
                // 08:00, 15 min period, date 09:20. That is 80 min in, which gives run 5, starting
                // at 09:15.
                var offset = date.TimeOfDay - this.RestrictedRunDayTime.Start;
                var occurences = offset.Ticks / recurrence.Ticks;
                var iStart = date.Date + this.RestrictedRunDayTime.Start +
                            TimeSpan.FromTicks(occurences * recurrence.Ticks);
                var iEnd = iStart + this.Duration;
                if (end.HasValue && iEnd > end.Value)
                    iEnd = end.Value;

                // A run may not extend past the window's daily close.
                if (iEnd.TimeOfDay > this.RestrictedRunDayTime.End)
                {
                    iEnd = iEnd.Date + this.RestrictedRunDayTime.End;
                }

                if (date > iEnd)
                {
                    if (searchDirection == SearchDirection.None)
                        return null;

                    if (searchDirection == SearchDirection.Next)
                    {
                        if (end.HasValue && date > end.Value)
                            return null;

                        var nextRun = iStart + recurrence;
                        // A run cut off at closing time means the day is used up, so the search
                        // continues at the next day's window start instead of one period later.
                        if (iEnd >= iEnd.Date + this.RestrictedRunDayTime.End)
                        {
                            var nextDay = date.AddDays(1);
                            nextRun = nextDay.Date + this.RestrictedRunDayTime.Start;
                        }
                        return GetTaskResult(nextRun, SearchDirection.Next);
                    }
                }

                return new CampaignScheduleTaskInfo
                        {
                            StartTime = iStart,
                            EndTime = iEnd,
                            Campaign = this.PlayListItem.CampaignItem,
                            Priority = this.PlayListItem.Priority
                        };
            }

            // Only ForbiddenWeekDays
            if (this.ForbiddenWeekDays != null && this.ForbiddenWeekDays.Length > 0)
            {
                // Walks back to the first day after the nearest earlier forbidden day, so counting
                // restarts at midnight of each stretch of allowed days. With Saturday and Sunday
                // forbidden, a Wednesday date gives Monday 00:00. The loop ends because at least
                // one day is forbidden.
                var dt = date.Date;
                while (!this.ForbiddenWeekDays.Contains(dt.AddDays(-1).DayOfWeek))
                    dt = dt.AddDays(-1);
                // The first stretch counts from StartTime instead of midnight.
                if (dt < this.StartTime) dt = this.StartTime;

                var offset = date - dt;
                var occurences = offset.Ticks / recurrence.Ticks;
                var iStart = dt + TimeSpan.FromTicks(occurences * recurrence.Ticks);
                var iEnd = iStart + this.Duration;
                if (end.HasValue && iEnd > end.Value)
                    iEnd = end.Value;

                if (date > iEnd)
                {
                    if (searchDirection == SearchDirection.None)
                        return null;

                    // Retries one period later; if that lands on a forbidden day, the weekday
                    // skipping above moves it on.
                    if (searchDirection == SearchDirection.Next)
                        return GetTaskResult(iStart + recurrence, SearchDirection.Next);
                }

                return new CampaignScheduleTaskInfo
                            {
                                StartTime = iStart,
                                EndTime = iEnd,
                                Campaign = this.PlayListItem.CampaignItem,
                                Priority = this.PlayListItem.Priority
                            };
            }

            return null;
        }

        public enum SearchDirection
        {
            None,
            Next,
            Previous
        }
    }
}
