using System;
using System.IO;
using System.Linq;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Can provide a stream for all sorts of files, also from remote location.
    /// </summary>
    public interface IFileStreamDataProvider
    {
        #region Methods

        /// <summary>
        /// Callers check IsCapable first and then ask this provider for file info or a stream.
        /// </summary>
        bool IsCapable(string filePath);

        /// <summary>
        /// The result comes back through callbacks: completedAction on success, failedAction with
        /// the exception.
        /// </summary>
        void ProvideFileInfo(string filePath, Action<GeneralFileInfo> completedAction,
                                        Action<Exception> failedAction);

        /// <summary>
        ///     Provides a stream to the requested file item e.g. a file of the file system or an ASX-associated remote stream.
        /// </summary>
        void ProvideStream(string filePath, Action<Stream> completedAction, Action<Exception> failedAction);
        #endregion
    }
}
