namespace RenmeVan
{
    /// <summary>
    /// The kiosk's log messages as its configuration names them.
    /// </summary>
    public static class LogMessages
    {
        /// <summary>
        /// Level of a message: 0 (all) to 50 in steps of 10, the lowest level a log file keeps;
        /// the levels without a name here are set by number.
        /// </summary>
        public enum e_LogLevel
        {
            lvlError = 40
        }
    }
}
