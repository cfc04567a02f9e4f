namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Enumeration for various presentation mode that an Rss element can be managed in.
    /// </summary>
    public enum PresentationMode
    {
        /// <summary>
        /// This is the none value of the enum. This value should be ignored.
        /// </summary>
        None,
        /// <summary>
        /// The Rss are scrolled in one of the <see cref="ScrollDirection"/>
        /// </summary>
        /// <remarks>This is the typical value of the enum. Generally the list of the rss item should be
        /// display in the much the same way printed paper is displayed.</remarks>
        Scroll,
        /// <summary>
        /// The Rss are transitioned from a <see cref="TransitionType"/>
        /// </summary>
        Transition
    }
}
