namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     A command for the player that the server leaves on the blackboard.
    /// </summary>
    public interface IQuaraFenCommandInfo
    {
        string Content { get; }
    }
}
