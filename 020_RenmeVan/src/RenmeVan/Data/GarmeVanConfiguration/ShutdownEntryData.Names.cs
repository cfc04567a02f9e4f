using System.Collections.Generic;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public partial class ShutdownEntryData
    {
        /// <summary>
        /// The names of the actions (Action order) and week days (Day order), from the string
        /// table in its active language.
        /// </summary>
        public static IDictionary<int, string> ActionNames { get { return Names(23010, 6); } }

        public static IDictionary<int, string> WeekdayNames { get { return Names(21215, 7); } }

        private static IDictionary<int, string> Names(int firstId, int count)
        {
            var names = new Dictionary<int, string>();
            for (int i = 0; i < count; i++)
                names[i] = StringTable.Instance[firstId + i];
            return names;
        }
    }
}
