/*
 * Works out when a playlist's items run, and moves a candidate start time later until it falls on
 * an allowed weekday and inside the daily time window. The playlist queries build a Task for each
 * item and take either the latest end or the earliest upcoming run. Task.FromPlaylistItem uses the
 * jump helpers to find each item's first start. Adjustments only ever move the date forward.
 */
using System;
using System.Linq;
using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared
{
    public static class CampaignScheduleTaskCreator
    {
        /// <summary>
        /// Returns null as soon as any item's task has no end, and also for an empty playlist;
        /// otherwise it returns the latest end across all items.
        /// </summary>
        public static DateTime? GetEndTimeOfLastSchedule(Playlist playlist)
        {
            var endTimes = from i in playlist.PlaylistItems
                            select Task.FromPlaylistItem(i).GetEndTime();

            if (endTimes.Any(e => !e.HasValue))
            {
                return null; // endet niemals
            }

            return (from e in endTimes
                    where e.HasValue
                    orderby e.Value descending
                    select e).FirstOrDefault();
        }

        /// <summary>
        /// Each item contributes its first run starting at or after minStartTime, and items with no
        /// such run drop out. Among the runs sharing the earliest start, the lowest Priority value
        /// wins. Example: runs at 10:00 with priorities 2 and 1 and one at 11:00 give the priority
        /// 1 run.
        /// </summary>
        public static CampaignScheduleTaskInfo GetFirstScheduleTaskInfoForPlaylist(Playlist playlist, DateTime minStartTime)
        {
            var results = playlist.PlaylistItems
                .Select(i => new CampaignScheduleTaskInfoEnumerable(Task.FromPlaylistItem(i), minStartTime)
                                 .SkipWhile(r => r.StartTime < minStartTime)
                                 .FirstOrDefault())
                .Where(i => i != null);

            var query = from i in results
                        group i by i.StartTime into g
                        orderby g.Key
                        select g.OrderBy(i => i.Priority).First();

            return query.FirstOrDefault();
        }

        internal static  DateTime GetFirstCampaignStartTime(TemporalCondition startCondition, TemporalCondition endCondition)
        {
            var date = startCondition.DateTime ?? DateTime.Now;
            JumpToAvailableDate(startCondition, endCondition, ref date);
            return date;
        }

        internal static void JumpToAvailableDate(TemporalCondition startCondition, TemporalCondition endCondition, ref DateTime date)
        {
            JumpToAvailableTimeOfDay(startCondition, endCondition, ref date);

            // Both All and None leave the date unrestricted by weekday.
            if (startCondition.Weekday == Weekday.All || startCondition.Weekday == Weekday.None)
                return;

            // Weekday is read as a bit mask in which bit n allows the day whose DayOfWeek value is
            // n, with Sunday as 0. Each pass jumps to midnight of the next day.
            while ((((int)startCondition.Weekday) & (1 << (int)date.DayOfWeek)) == 0)
            {
                date = date.Date.AddDays(1);

                // Midnight lies before the window, so on an allowed day this moves the date to the
                // window start.
                if ((((int)startCondition.Weekday) & (1 << (int)date.DayOfWeek)) != 0)
                    JumpToAvailableTimeOfDay(startCondition, endCondition, ref date);
            }
        }

        /// <summary>
        /// Times of day are seconds since midnight. A date before the window moves to that day's
        /// start, and a date after it moves to the next day's start. Returns true only when the
        /// date moved; nothing changes unless both times are set.
        /// </summary>
        private static bool JumpToAvailableTimeOfDay(TemporalCondition startCondition, TemporalCondition endCondition, ref DateTime date)
        {
            if (startCondition.TimeOfDay != null && endCondition.TimeOfDay != null)
            {
                var start = TimeSpan.FromSeconds(startCondition.TimeOfDay.Value);
                var end = TimeSpan.FromSeconds(endCondition.TimeOfDay.Value);

                if (date.TimeOfDay < start)
                {
                    date = date.Date + start;
                }
                else if (date.TimeOfDay > end)
                {
                    date = date.Date.AddDays(1) + start;
                }
                else { return false; }

                return true;
            }
            return false;
        }
    }
}
