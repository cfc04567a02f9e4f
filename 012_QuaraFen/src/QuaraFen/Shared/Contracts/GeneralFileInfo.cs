using System;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Represents information about an general file (local, remote or within an archive).
    /// </summary>
    public class GeneralFileInfo
    {
        #region Properties and fields

        /// <summary>
        ///     Represents the name of the file name (incl. extension, without full path)
        /// </summary>
        public string Name;

        /// <summary>
        ///     The path to the file. This field may contain local file system paths or special paths for remote-stored files.
        /// </summary>
        public string Path;

        /// <summary>
        /// True when the entry is a folder, in which case Size may not be meaningful.
        /// </summary>
        public bool IsDirectory;

        /// <summary>
        ///     Represents the object type, e.g. "Folder".
        /// </summary>
        public string Type;

        /// <summary>
        ///     Represents the file size in bytes.
        /// </summary>
        public long Size;

        public DateTime Created;

        public DateTime Modified;
        #endregion
    }
}
