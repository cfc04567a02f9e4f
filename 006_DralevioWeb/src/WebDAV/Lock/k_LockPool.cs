using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Dralevio.Collections.Generic;
using System.IO;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using Dralevio.Common;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV.Lock {
    /// <summary>
    /// Represents a pool of locks
    /// </summary>
    public class k_LockPool : IDisposable {
        #region Types

        #region Enums
        /// <summary>
        /// Should the expiration date be updated?
        /// </summary>
        public enum e_LockUpdate {
            UpdateOnly,
            ExpireOnly,
            UpdateAndExpire,
        }
        #endregion
        #endregion

        #region Instance Members (Private)

        #region Fields
        /// <summary>
        /// The place, where locks will be stored when k_LockPool will be Disposed
        /// </summary>
        private string ms_LockPoolStoragePath;

        /// <summary>
        /// Used file system
        /// </summary>
        private IFileSystem mk_FileSystem;

        /// <summary>
        /// Is this instance currently disposed?
        /// </summary>
        private bool mb_Disposed;

        /// <summary>
        /// Current tree of locks pairs: path/lock
        /// </summary>
        private k_Tree<string, k_LockInfo> mk_LockList = new k_Tree<string,k_LockInfo>(true);

        /// <summary>
        /// Guards mk_LockList: lookups take the reader lock, changes and saving take the writer
        /// lock.
        /// </summary>
        private ReaderWriterLock mk_ReaderWriterLock = new ReaderWriterLock();
        #endregion
        #endregion

        #region Instance Members (Public)

        #region Constructor
        /// <summary>
        /// Initializes new instance of k_LockPool
        /// </summary>
        /// <param name="ak_FS">FileSystem on which lock pool operates.</param>
        /// <param name="as_LockPoolStoragePath">The place where manage struictures will be stored</param>
        public k_LockPool(IFileSystem ak_FS, string as_LockPoolStoragePath) {
            ms_LockPoolStoragePath = as_LockPoolStoragePath;
            mk_FileSystem = ak_FS;

            // Without a storage file the pool starts empty.
            if (mk_FileSystem.FileExists(ms_LockPoolStoragePath)) {
                LoadFromFile();
            }
        }

        ~k_LockPool() {
        }
        #endregion

        /// <summary>
        /// Creates new lock
        /// </summary>
        /// <param name="as_ResourceUri">Target resource</param>
        /// <param name="ar_Timeout">Expiration date</param>
        /// <param name="ae_Scope">The lock scope</param>
        /// <param name="ar_Owner">Lock owner, user identifier or something else</param>
        /// <param name="ab_LockChildren">Shoud the lock affect children resources?</param>
        /// <returns>Information about the new lock.</returns>
        public k_LockInfo Lock(string as_ResourceUri, TimeSpan ar_Timeout, e_LockScope ae_Scope, r_User ar_Owner, bool ab_LockChildren) {
            // Adding does not check for conflicts; GetIsLockable and GetLockPreventingLocks answer
            // that separately.
            k_LockInfo lock_info = new k_LockInfo(as_ResourceUri, ar_Timeout, ae_Scope, ar_Owner, ab_LockChildren);

            using (r_WriterLock grabwrite = new r_WriterLock(mk_ReaderWriterLock)) {
                mk_LockList.Add(as_ResourceUri, lock_info);
            }

            return lock_info;
        }

        /// <summary>
        /// Removes already created lock.
        /// </summary>
        /// <param name="ak_LockInfo">The lock to remove</param>
        /// <param name="ab_UnlockChildResources">Should the resources affected by the lock also be unlocked?</param>
        public void Unlock(k_LockInfo ak_LockInfo, bool ab_UnlockChildResources) {
            // A null lock is ignored, but a lock without a resource cannot be located in the tree.
            if (ak_LockInfo == null) {
                return;
            }

            if (string.IsNullOrEmpty(ak_LockInfo.ResourceUri)) {
                throw new ArgumentNullException("ak_LockInfo.ResourceUri");
            }

            using (r_WriterLock grabwrite = new r_WriterLock(mk_ReaderWriterLock)) {
                var begin = mk_LockList.LowerBound(ak_LockInfo.ResourceUri);
                // Without children only the entries keyed at the resource are scanned; with
                // children the scan runs to the end of the tree and the prefix test picks the
                // descendants.
                var end = ab_UnlockChildResources ? mk_LockList.End : mk_LockList.UpperBound(ak_LockInfo.ResourceUri);
                for (; begin != end; ++begin) {
                    // The lock must be the same, the resource uri must be related to released lock
                    bool should_remove = begin.Current.Value.Equals(ak_LockInfo) || 
                        (ab_UnlockChildResources 
                         && begin.Current.Value.ResourceUri.StartsWith(ak_LockInfo.ResourceUri, StringComparison.InvariantCultureIgnoreCase));

                    if (should_remove) {
                        mk_LockList.Erase(begin);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all locks for resource.
        /// </summary>
        /// <param name="as_ResourceUri">Target resource</param>
        public void UnlockAll(string as_ResourceUri) {
            if (string.IsNullOrEmpty(as_ResourceUri)) {
                throw new ArgumentNullException("as_ResourceUri");
            }

            using (r_WriterLock grabwrite = new r_WriterLock(mk_ReaderWriterLock)) {
                var begin = mk_LockList.LowerBound(as_ResourceUri);
                for (; begin != mk_LockList.End; ++begin) {
                    if (begin.Current.Value.ResourceUri.StartsWith(as_ResourceUri, StringComparison.InvariantCultureIgnoreCase)) {
                        mk_LockList.Erase(begin);
                    }
                }
            }
        }

        /// <summary>
        /// Gets available for given resource locks.
        /// </summary>
        /// <param name="as_ResourceUri">The specified resource</param>
        /// <param name="ab_IncludeParents">Shoud the parents locks be included to the output list?</param>
        public List<k_LockInfo> GetAvailableLocks(string as_ResourceUri, bool ab_IncludeParents) {
            var ret = new List<k_LockInfo>();

            using (r_ReaderLock grabread = new r_ReaderLock(mk_ReaderWriterLock)) {
                // With parents the scan starts at the first entry and stops after the resource's
                // own key, so parent locks are searched among the entries before it.
                var begin = ab_IncludeParents ? mk_LockList.Begin : mk_LockList.LowerBound(as_ResourceUri);
                var end = mk_LockList.UpperBound(as_ResourceUri);
                // An entry counts only if it is the resource itself or, when parents are
                // requested, a prefix of its Uri.
                for (; begin != end; ++begin) {
                    // Skip non-identical path or non-parent path
                    if (as_ResourceUri != begin.Current.Value.ResourceUri && 
                        (!(ab_IncludeParents && as_ResourceUri.StartsWith(begin.Current.Value.ResourceUri, StringComparison.InvariantCultureIgnoreCase)))) {
                        continue;
                    }

                    // If path equal to found lock, add always
                    if (begin.Current.Value.ResourceUri == as_ResourceUri || begin.Current.Value.LocksChildren) {
                        // A parent lock applies only if it locks children. Example: a lock on /a
                        // without children is not returned for /a/b, while a lock on /a/b itself
                        // always is.
                        ret.Add(begin.Current.Value);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the lock that fit conditions
        /// </summary>
        /// <param name="as_ResourceUri">The resource that is locked</param>
        /// <param name="ar_Token">Lock token</param>
        /// <param name="ab_IncludeParents">Should the lock of parent resources be found?</param>
        /// <returns></returns>
        public k_LockInfo GetLock(string as_ResourceUri, Guid ar_Token, bool ab_IncludeParents) {
            using (r_ReaderLock grabread = new r_ReaderLock(mk_ReaderWriterLock)) {
                var begin = ab_IncludeParents ? mk_LockList.Begin : mk_LockList.LowerBound(as_ResourceUri);
                var end = mk_LockList.UpperBound(as_ResourceUri);
                for (; begin != end; ++begin) {
                    // Without parents the Uri must match exactly; with parents the first scanned
                    // entry carrying the token is returned.
                    if (ar_Token == begin.Current.Value.Token && (ab_IncludeParents || begin.Current.Value.ResourceUri == as_ResourceUri)) {
                        return begin.Current.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Updates the lock expiration date.
        /// </summary>
        /// <param name="ak_LockInfo">The lock to update (it's lock holder is going to be updated as well</param>
        /// <param name="ae_UpdateType">Specify in which case the lock should be removed.</param>
        public void UpdateLock(ref k_LockInfo ak_LockInfo, e_LockUpdate ae_UpdateType) {
            if (ak_LockInfo == null) {
                return;
            }

            if (string.IsNullOrEmpty(ak_LockInfo.ResourceUri)) {
                throw new ArgumentNullException("ak_LockInfo.Path");
            }

            using (r_WriterLock grabwrite = new r_WriterLock(mk_ReaderWriterLock)) {
                var begin = mk_LockList.LowerBound(ak_LockInfo.ResourceUri);
                var end = mk_LockList.UpperBound(ak_LockInfo.ResourceUri);
                for (; begin != end; ++begin) {
                    if (begin.Current.Value.Equals(ak_LockInfo)) {
                        DateTime expiration_date;
                        // Date plus Timeout can overflow DateTime; such a lock is then treated as
                        // never expiring.
                        try {
                            expiration_date = begin.Current.Value.Date + begin.Current.Value.Timeout;
                        } catch {
                            expiration_date = DateTime.MaxValue;
                        }

                        // Is the lock out of date now?
                        if ((ae_UpdateType == e_LockUpdate.UpdateAndExpire || ae_UpdateType == e_LockUpdate.ExpireOnly) && DateTime.UtcNow > expiration_date) {
                            // An expired lock is removed and the caller's reference set to null,
                            // which CanUseResource reads as no usable lock.
                            mk_LockList.Erase(begin);
                            ak_LockInfo = null;
                            break;
                        }

                        // ExpireOnly stops after the expiry check; UpdateOnly and UpdateAndExpire
                        // go on to refresh the date.
                        if (ae_UpdateType != e_LockUpdate.UpdateAndExpire && ae_UpdateType != e_LockUpdate.UpdateOnly) {
                            break;
                        }

                        // The stored entry was found with Equals, not by reference, so its date is
                        // set separately from the caller's.
                        ak_LockInfo.Date = DateTime.UtcNow;
                        begin.Current.Value.Date = ak_LockInfo.Date;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Query the lock pool for given resource.
        /// </summary>
        /// <param name="as_ResourceUri">Target resource.</param>
        /// <returns>True if the resource is locked</returns>
        public bool GetIsLocked(string as_ResourceUri) {
            return GetAvailableLocks(as_ResourceUri, true).Count > 0;
        }

        /// <summary>
        /// Gets the value indicates if there is possibility to use specified resource.
        /// </summary>
        /// <param name="as_ResourceUri">Target resource</param>
        /// <param name="ar_Token">User submitted lock token.</param>
        /// <param name="ab_UpdateLock">Should the lock be updated if avaiable?</param>
        /// <returns>True if the resource is not locked or the submitted token is the same for all locks.</returns>
        public bool CanUseResource(string as_ResourceUri, Guid ar_Token, bool ab_UpdateLock) {
            // An unlocked resource is usable with any token.
            if (false == GetIsLocked(as_ResourceUri)) {
                return true;
            }

            // The token may belong to a lock on the resource or on any parent.
            var lock_info = GetLock(as_ResourceUri, ar_Token, true);
            if (ab_UpdateLock) {
                // Refreshing may find the lock expired, remove it and null it, which turns the
                // answer to false.
                UpdateLock(ref lock_info, e_LockUpdate.UpdateAndExpire);
            }
            return lock_info != null;
        }

        /// <summary>
        /// Query the lock pool checks if given server resource can be locked with given parameters.
        /// </summary>
        /// <param name="as_ResourceUri">Target resource</param>
        /// <param name="ae_Scope">Lock scope</param>
        /// <param name="ar_User">User info</param>
        /// <param name="ab_LockChildren">Should the children of the resource be locked?</param>
        /// <returns>True if you can create such a lock</returns>
        public bool GetIsLockable(string as_ResourceUri, e_LockScope ae_Scope, r_User ar_User, bool ab_LockChildren) {
            return GetLockPreventingLocks(as_ResourceUri, ae_Scope, ar_User, ab_LockChildren).Count == 0;
        }

        /// <summary>
        /// Gets the list of locks that prevents from creating given lock specified by the parameters.
        /// </summary>
        /// <param name="as_ResourceUri">Target resource.</param>
        /// <param name="ae_Scope">Lock scope</param>
        /// <param name="ar_User">User info</param>
        /// <param name="ab_LockChildren">Should the children of the resource be locked?</param>
        /// <returns>The list of locks that prevents from creating specified lock.</returns>
        public List<k_LockInfo> GetLockPreventingLocks(string as_ResourceUri, e_LockScope ae_Scope, r_User ar_User, bool ab_LockChildren) {
            var ret = new List<k_LockInfo>();

            var locks = GetAvailableLocks(as_ResourceUri, true);
            // If the lock needs to prevent locking children resources, then select from the list all locks that don't match the specified resource.
            if (ab_LockChildren) {
                using (r_ReaderLock grabread = new r_ReaderLock(mk_ReaderWriterLock)) {
                    // Locks keyed after the resource are added when their Uri starts with it, so a
                    // lock over children also conflicts with locks below the resource.
                    for (var begin = mk_LockList.UpperBound(as_ResourceUri); begin != mk_LockList.End; ++begin) {
                        if (begin.Current.Value.ResourceUri.StartsWith(as_ResourceUri, StringComparison.InvariantCultureIgnoreCase)) {
                            locks.Add(begin.Current.Value);
                        }
                    }
                }
            }

            if (locks.Count == 0) {
                return ret;
            }

            // An exclusive request conflicts with every lock found.
            if (ae_Scope == e_LockScope.Exclusive) {
                return locks;
            }

            // A shared request conflicts with exclusive locks and with locks the same user already
            // holds; other users' shared locks do not block it.
            foreach (var l in locks) {
                if (l.Scope == e_LockScope.Exclusive || object.Equals(l.Owner, ar_User)) {
                    ret.Add(l);
                }
            }

            return ret;
        }
        #endregion

        #region Instance Members (Protected)

        #region Methods
        /// <summary>
        /// Saves manage structures into file
        /// </summary>
        public void SaveToFile() {
            try {
                using (r_WriterLock grabwrite = new r_WriterLock(mk_ReaderWriterLock)) {
                    using (Stream lock_pool_file = mk_FileSystem.Open(ms_LockPoolStoragePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None)) {
                        // OpenOrCreate keeps the old content, so the file is truncated first;
                        // otherwise a shorter save would leave stale bytes after the new data.
                        lock_pool_file.SetLength(0);

                        BinaryFormatter binary_format = new BinaryFormatter();
                        // The count goes first so LoadFromFile knows how many key and value pairs
                        // follow; each key is written before its value.
                        binary_format.Serialize(lock_pool_file, mk_LockList.Count);

                        foreach (var lock_pair in mk_LockList) {
                            binary_format.Serialize(lock_pool_file, lock_pair.Key);
                            binary_format.Serialize(lock_pool_file, lock_pair.Value);
                        }
                    }
                }
            } catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Loads manage structures from file
        /// </summary>
        protected void LoadFromFile() {
            try {
                using (Stream lock_pool_file = mk_FileSystem.OpenRead(ms_LockPoolStoragePath)) {
                    BinaryFormatter binary_format = new BinaryFormatter();

                    // Free memory for new locks
                    mk_LockList.Clear();

                    // Reads back in the order SaveToFile writes: count, then key and value for
                    // each lock.
                    int locks_count = (int)binary_format.Deserialize(lock_pool_file);
                    for (int i = 0; i < locks_count; ++i) {
                        var key = (string)binary_format.Deserialize(lock_pool_file);
                        var value = (k_LockInfo)binary_format.Deserialize(lock_pool_file);
                        mk_LockList.Add(new KeyValuePair<string, k_LockInfo>(key, value));
                    }
                }
            } catch {
            }
        }
        #endregion
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Saves the locks to the storage file and releases the pool.
        /// </summary>
        public void Dispose() {
            // Saving happens only on the first Dispose; a failed save is traced rather than
            // thrown, so the pool is still released.
            if (mb_Disposed == false) {
                mb_Disposed = true;

                // Save locks info to file
                try {
                    SaveToFile();
                } catch (Exception ex) {
                    Trace.TraceError(ex.ToString());
                }

                mk_FileSystem = null;
                mk_LockList.Clear();
            }
        }
        #endregion
    }
}
