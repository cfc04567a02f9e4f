namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     This enum indicates whether a broadcasting is currently being played back.
    ///     There are only 2 states (Stop or Play), as interruptions need not be covered by this enum.
    ///     The broadcast scripting may then handle interruptions itself and can additionally check which
    ///     context area currently interrupts the content.
    /// </summary>
    public enum BroadcastPlayStatus
    {
        /// <summary>
        ///     Indicates that the broadcast is not playing.
        /// </summary>
        Stop = 0,
        /// <summary>
        ///     Indicates that the broadcast is actively playing back content.
        /// </summary>
        Play,
        Playable = Play,
        Broken = Stop,
    }
}
