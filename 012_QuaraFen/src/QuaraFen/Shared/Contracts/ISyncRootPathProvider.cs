namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     The folder into which the remote client service synchronises the broadcasts.
    /// </summary>
    public interface ISyncRootPathProvider
    {
        string SyncRootPath { get; }
    }
}
