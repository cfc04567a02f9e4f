using System;

namespace QuaraFen.Shared.Events
{
    /// <summary>
    /// Button to be displayed on the confirmation dialog.
    /// </summary>
    [Flags]
    public enum ConfirmationDialogButtons
    {
        /// <summary>
        /// No button is to be displayed.
        /// </summary>
        None = 0,
        /// <summary>
        /// Ok button is to be displayed.
        /// </summary>
        Ok = 1,
        /// <summary>
        /// Cancel button is to be displayed.
        /// </summary>
        Cancel = 2,
        /// <summary>
        /// Yes button is to be displayed.
        /// </summary>
        Yes = 4,
        /// <summary>
        /// No button is to be displayed.
        /// </summary>
        No = 8
    }
}
