namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Writes messages to the message log of the remote client service.
    /// </summary>
    public interface ISiteRemoteClientMessageLogger
    {
        void Write(LogMessageType type, LogLevel level, string text, string facility);

        void Write(LogMessageType type, LogLevel level, string text);
    }
}
