using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Can provide a stream to any file, also from remote locations (ASX)
    /// </summary>
    public interface IFileStreamProvider
    {
        #region Properties and fields

        /// <summary>
        ///     List of data providers that are capable of providing a stream for a given file path.
        /// </summary>
        List<IFileStreamDataProvider> DataProviders { get; set; }
        #endregion

        #region Methods

        /// <summary>
        ///     Tries to provide the stream of the given file path asynchronously.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="completedAction"></param>
        /// <param name="failedAction"></param>
        void TryProvide(string filePath, Action<Stream> completedAction, Action<Exception> failedAction);

        /// <summary>
        ///     Tries to get an IFileStreamDataProvider instance that is able to provide a stream to the given filePath.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="provider"></param>
        /// <returns>True on success, false otherwise.</returns>
        bool TryGetCapableDataProvider(string filePath, out IFileStreamDataProvider provider);
        #endregion
    }
}
