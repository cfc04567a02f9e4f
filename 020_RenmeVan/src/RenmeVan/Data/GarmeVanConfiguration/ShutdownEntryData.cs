/*
 * Describes one scheduled power action: which action, on which weekday and at what time. Read-only
 * helpers turn these values into display text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public partial class ShutdownEntryData
    {
        /// <summary>
        /// The members of both enums number from 0, so saReboot is 0 and saWakeUp is 5, and
        /// likewise saMonday is 0 and saSunday is 6. action and weekday store these numbers as
        /// ints.
        /// </summary>
        public enum Action
        {
            saReboot,
            saShutdown,
            saMonitorsOff,
            saMonitorsOn,
            saSleep,
            saWakeUp
        }

        public enum Day
        {
            saMonday,
            saTuesday,
            saWednesday,
            saThursday,
            saFriday,
            saSaturday,
            saSunday
        }

        public ShutdownEntryData()
        {
            action = (int)Action.saReboot;
            weekday = (int)Day.saMonday;
            hour    = 20;
            minute = 0;
            second = 0;
        }

        public int action { get; set; }

        /// <summary>
        /// An action with no entry in ActionNames gives an empty string rather than an exception.
        /// </summary>
        [JsonIgnore]
        public string ActionName
        {
            get
            {
                if (!ActionNames.ContainsKey(action))
                    return string.Empty;
                return ActionNames[action];
            }
        }

        public int weekday { get; set; }

        [JsonIgnore]
        public string WeekdayName
        {
            get
            {
                if (!WeekdayNames.ContainsKey(weekday))
                    return string.Empty;
                return WeekdayNames[weekday];
            }
        }

        public int hour { get; set; }

        public int minute { get; set; }

        public int second { get; set; }

        /// <summary>
        /// Builds a DateTime on a fixed date only to format the time; hour 4 with minute 5, for
        /// example, gives "04:05:00". The format drops the millisecond, and ':' follows the current
        /// culture's time separator. An hour above 23 makes the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        [JsonIgnore]
        public string Time
        {
            get
            {
                var temp = new System.DateTime(2011, 1, 1, hour, minute, second, 1);
                return temp.ToString("HH:mm:ss");
            }
        }

        #region Private
        private static Dictionary<int, string> _weekdayNames;
        private static Dictionary<int, string> _actionNames;
        #endregion
    }
}
