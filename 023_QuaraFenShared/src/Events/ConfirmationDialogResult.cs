namespace QuaraFen.Shared.Events
{
    /// <summary>
    /// Container object for result of ConfirmationDialog.
    /// </summary>
    public struct ConfirmationDialogResult
    {
        /// <summary>
        /// DialogResult value to be set.
        /// </summary>
        public ConfirmationDialogButtons DialogResult;
        /// <summary>
        /// Indicates whether to display the Dialog the next time around.
        /// </summary>
        public bool DontShowAgain;
    }
}
