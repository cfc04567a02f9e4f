using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Defines members for a loader that provides loading of a broadcast.
    /// </summary>
    public interface IBroadcastLoader
    {
        #region Methods

        /// <summary>
        /// Reads a broadcast playlist from the given path.
        /// </summary>
        Playlist Load(string path);
        #endregion
    }
}
