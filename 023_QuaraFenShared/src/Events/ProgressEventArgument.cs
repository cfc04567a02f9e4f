namespace QuaraFen.Shared.Events
{
    /// <summary>
    /// Necessary arguments for the ProgressEvent.
    /// </summary>
    public struct ProgressEventArgument
    {
        /// <summary>
        /// Indicate the current progress.
        /// </summary>
        public long Progress;
        /// <summary>
        /// Indicates the total progress that could be made. If 0, progress should made indefinitely.
        /// </summary>
        public long Total;
        /// <summary>
        /// Indicates whether the current operation has been completed.
        /// </summary>
        public bool Completed;
        /// <summary>
        /// Indicates whether to cancel the current operation.
        /// </summary>
        public bool Cancel;
        /// <summary>
        /// Describes the current operation.
        /// </summary>
        public string Description;
    }
}
