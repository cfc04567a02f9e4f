namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Sizes of a time zone's price table: a price colour for each hour of the day (colours are
    /// single digits, so ten of them) on the days of the week it has set.
    /// </summary>
    public static class Kernel
    {
        public const int NUMBER_OF_COLORS = 10;
        public const int HOURS_IN_A_DAY = 24;
        public const int DAYS_IN_A_WEEK = 7;
    }
}
