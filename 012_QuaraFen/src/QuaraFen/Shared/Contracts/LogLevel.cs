namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Level of a log message. The callers spell some levels twice (Info and Information, Warn
    ///     and Warning, Debug and DEBUG); a status message is logged as information.
    /// </summary>
    public enum LogLevel
    {
        Off = 0,
        Trace,
        Debug,
        DEBUG = Debug,
        Info,
        Information = Info,
        StatusMessage = Info,
        Warn,
        Warning = Warn,
        Error,
        Fatal,
        Full,
    }
}
