using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralevio.Web.FileUpload {
    /// <summary>
    /// Keeps the upload states in one list; every access locks that list, so one instance can serve
    /// concurrent requests.
    /// </summary>
    public class k_UploadStateProvider {
        /// <summary>The backing store.</summary>
        private List<k_UploadStateInfo> mk_States = new List<k_UploadStateInfo>();

        /// <summary>
        /// Deletes the k_UploadStateInfo with given URL.
        /// </summary>
        /// <param name="as_Uri">Url of state to delete.</param>
        /// <returns>True if k_UploadStateInfo found and removed,otherwise false.</returns>
        public bool Delete(string as_Uri) {
            lock (mk_States) {
                // Removes only the first entry whose Uri matches, ignoring case.
                int i = mk_States.FindIndex((ak_UploadStateInfo) => string.Equals(ak_UploadStateInfo.Uri, as_Uri, StringComparison.OrdinalIgnoreCase));
                if (i == -1) {
                    return false;
                }

                mk_States.RemoveAt(i);
                return true;
            }
        }

        /// <summary>
        /// Deletes the given k_UploadStateInfo.
        /// </summary>
        /// <param name="ak_UploadState">k_UploadStateInfo to delete.</param>
        /// <returns>True if k_UploadStateInfo found and removed,otherwise false.</returns>
        public bool Delete(k_UploadStateInfo ak_UploadState) {
            lock (mk_States) {
                return mk_States.Remove(ak_UploadState);
            }
        }

        /// <summary>
        /// Sets (create or update) given k_UploadStateInfo.
        /// </summary>
        /// <param name="ak_UploadState">k_UploadStateInfo to set.</param>
        public void Set(k_UploadStateInfo ak_UploadState) {
            lock (mk_States) {
                // Matches by reference or by Uri ignoring case, so through Set a Uri has at most
                // one entry and a later Set replaces it in place.
                int i = mk_States.FindIndex((ak_UploadStateInfo) =>
                    ReferenceEquals(ak_UploadStateInfo, ak_UploadState) ||
                    string.Equals(ak_UploadStateInfo.Uri, ak_UploadState.Uri, StringComparison.OrdinalIgnoreCase));
                if (i == -1) {
                    mk_States.Add(ak_UploadState);
                } else {
                    mk_States[i] = ak_UploadState;
                }
            }
        }

        /// <summary>
        /// Gets all k_UploadStateInfo.
        /// </summary>
        /// <returns>All k_UploadStateInfo.</returns>
        public k_UploadStateInfo[] GetAll() {
            lock (mk_States) {
                // Returns a copy, so callers can enumerate it after the lock is released.
                return mk_States.ToArray();
            }
        }

        /// <summary>
        /// Tries to get k_UploadStateInfo for given URL.
        /// </summary>
        /// <param name="as_Uri">URL to search for.</param>
        /// <param name="ak_StateInfo">k_UploadStateInfo for given URL if found,otherwise null.</param>
        /// <returns>True if k_UploadStateInfo found (not null),otherwise false.</returns>
        public bool TryGet(string as_Uri, out k_UploadStateInfo ak_StateInfo) {
            lock (mk_States) {
                // Compares Uri with ==, so case must match here; Set and Delete ignore case.
                ak_StateInfo = mk_States.FirstOrDefault(delegate(k_UploadStateInfo ak_UploadStateInfo) { return ak_UploadStateInfo.Uri == as_Uri; });
            }
            return ak_StateInfo != null;
        }
    }
}
