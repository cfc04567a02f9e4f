namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Distributes errors from a playable to its parent and root-playlist item. When an object raises an error, its
    ///     parents shall be notified and invalidate themselves in respect to that error.
    /// </summary>
    public interface IBroadcastErrorDistributor
    {
        #region Methods

        /// <summary>
        /// By default the errors of sub-items are cleared as well.
        /// </summary>
        void ResetErrors(bool includeSubItems = true);

        void SetError(IPlayable faultedPlayable);
        #endregion
    }
}
