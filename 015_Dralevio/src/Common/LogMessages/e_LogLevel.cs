namespace Dralevio.Common.LogMessages
{
    /// <summary>
    /// Level of a message in the message log, on the kiosk log file's scale (10 to 50); Important
    /// lies between Info and Warning: the messages a remote log keeps.
    /// </summary>
    public enum e_LogLevel
    {
        Off = 0,
        Debug = 10,
        Info = 20,
        Important = 25,
        Warning = 30,
        Error = 40,
        Fatal = 50
    }
}
