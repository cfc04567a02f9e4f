namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Enumeration of scroll directions for Rss scrolling.
    /// </summary>
    public enum ScrollDirection
    {
        /// <summary>
        /// This is the none value of the enum. This value should be ignored.
        /// </summary>
        None,
        /// <summary>
        /// The rss are scroll from left to to right.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// The rss are scroll from right to to left much like we turn a page in English.
        /// </summary>
        RightToLeft,
        /// <summary>
        /// The rss are scroll from top to to bottom.
        /// </summary>
        TopToBottom,
        
        /// <summary>
        /// The rss are scroll from bottom to top.
        /// </summary>
        BottomToTop,

        /// <summary>
        /// The content stands still in the middle.
        /// </summary>
        Center
    }
}
