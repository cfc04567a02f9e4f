/*
 * Resolves a file path to a stream by trying an ordered list of data providers one after another.
 * TryProvide walks the list by index. A provider that says it can handle the path is asked for the
 * stream, and if it fails the search moves on to the next index. Providers that cannot handle the
 * path are skipped. TryGetCapableDataProvider only looks up the first capable provider in the same
 * order and opens nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using System.ComponentModel.Composition;

namespace QuaraFen.Shared.Services.FileStreamProvider
{
    public class FileStreamProvider : IFileStreamProvider
    {
        [Log]
        public FileStreamProvider()
        {
            this.DataProviders = new List<IFileStreamDataProvider>();
        }

        [Log]
        public FileStreamProvider(IFileStreamDataProvider[] providers)
        {
            // The array is copied into a new list, so adding to or removing from DataProviders
            // later does not change the caller's array.
            this.DataProviders = new List<IFileStreamDataProvider>(providers);
        }

        public List<IFileStreamDataProvider> DataProviders { get; set; }
        
        public void TryProvide(string filePath, Action<Stream> completedAction, Action<Exception> failedAction)
        {
            TryProvideInternal(filePath, completedAction, failedAction, 0);
        }

        private void TryProvideInternal(string filePath, Action<Stream> completedAction, Action<Exception> failedAction, int providerIndexOffset)
        {
            // Reached once every provider has been skipped or has failed, for example index 2 with
            // two providers; the providers' own exceptions are not passed on, only this one.
            if (providerIndexOffset >= DataProviders.Count)
            {
                failedAction(new FileNotFoundException("No provider could resolve the file path."));
            }
            else
            {
                var provider = DataProviders[providerIndexOffset];

                if (provider.IsCapable(filePath))
                {
                    // completedAction goes straight to the provider, so the first provider that
                    // succeeds ends the search, while its failure callback drops the exception and
                    // retries from the next index.
                    provider.ProvideStream(
                        filePath,
                        completedAction,
                        (Exception e) => { TryProvideInternal(filePath, completedAction, failedAction, providerIndexOffset + 1); });
                }
                else
                {
                    TryProvideInternal(filePath, completedAction, failedAction, providerIndexOffset + 1);
                }
            }
        }

        /// <summary>
        /// The search follows the same list order as TryProvide, and provider stays null when false
        /// is returned.
        /// </summary>
        public bool TryGetCapableDataProvider(string filePath, out IFileStreamDataProvider provider)
        {
            provider = null;

            foreach (var p in DataProviders)
            {
                if (p.IsCapable(filePath))
                {
                    provider = p;
                    return true;
                }
            }

            return false;
        }
    }
}
