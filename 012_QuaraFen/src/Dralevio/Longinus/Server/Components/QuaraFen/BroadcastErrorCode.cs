namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    /// <summary>
    ///     Error codes for the broadcast publish process.
    /// </summary>
    public enum BroadcastErrorCode
    {
        /// <summary>
        ///     There was no error.
        /// </summary>
        None = 0,
        /// <summary>
        ///     The requested file was not found somewhere in the publish process.
        /// </summary>
        FileNotFound = 1,
        /// <summary>
        ///     An error occurred while opening a file during the publish process.
        /// </summary>
        ErrorOpeningFile = 2,
        /// <summary>
        ///     An unknown error occurred.
        /// </summary>
        Unknown = 3,

        /// <summary>
        ///     An error occured at the server when generating a SITE remote.
        /// </summary>
        SiteRemoteGenerated = 4,

        NoError = None,
        LoadSettingsFailed = ErrorOpeningFile,
        InvalidFile = ErrorOpeningFile
    }
}
