namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Status of a playable. Several names stand for one state, as the status machine of
    ///     PlayableBase reads them: a stopped playable is Unloaded (also Constructed, Stopped, Ready),
    ///     Loading is Preloading, Started is Playing, and a campaign that is stopped while Playing
    ///     (Finished) or Paused (Pending) has ended.
    /// </summary>
    public enum PlayableStatus
    {
        Unloaded = 0,
        Constructed = Unloaded,
        Stopped = Unloaded,
        Ready = Unloaded,
        Preloading,
        Loading = Preloading,
        Preloaded,
        Buffering,
        Previewing,
        Playing,
        Started = Playing,
        Finished = Playing,
        Resuming,
        Paused,
        Pending = Paused,
        Broadcanceling,
    }
}
