namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Type of a message for the remote message log; it is sent as a short.
    /// </summary>
    public enum LogMessageType : short
    {
        ApplicationRestarted = 1,
        HostEvent,
        PLAYABLE_START,
        PLAYABLE_STOP,
        POPAI,
        PopaiCampaign,
        PopaiChannel,
        PopaiContent,
    }
}
