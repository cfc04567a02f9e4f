/*
 * Wraps another blackboard and forwards reads and writes to it, calling registered change handlers
 * after the mutations made through this wrapper. Add, the indexer setter, Remove, RemoveAll,
 * RemoveExpired and ApplyChanges first read the affected old values from the wrapped board. They
 * then delegate the change and report each affected key with its old and new items. Handlers
 * receive the wrapped board, not this wrapper. Version tracking calls pass through only when the
 * wrapped board itself implements ITrackedBlackboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common;

namespace Dralevio.Data.Collections.SpecializedT {
    /// <summary>
    /// Special blackboard class, which decorates another blackboard (core blackboard) and notifies external code about any changes in it.
    /// </summary>
    public class k_ObservableBlackboard : ITrackedBlackboard {
        /// <summary>
        /// All storage lives in this wrapped board; the wrapper holds no entries of its own.
        /// </summary>
        private readonly IBlackboard mk_SrcBoard;
        /// <summary>
        /// The sequence is enumerated again on every notification, so a lazily built sequence is
        /// re-evaluated each time.
        /// </summary>
        private IEnumerable<r_BlackboardChangeHandlerInfo> mk_HandlerInfos;

        public k_ObservableBlackboard(IBlackboard ak_SrcBoard, IEnumerable<r_BlackboardChangeHandlerInfo> ak_HandlerInfos) {
            mk_SrcBoard = ak_SrcBoard;
            mk_HandlerInfos = ak_HandlerInfos;
        }

        /// <summary>
        /// With an empty handler array, changes are still forwarded but nobody is notified.
        /// </summary>
        public k_ObservableBlackboard(IBlackboard ak_SrcBoard) : this(ak_SrcBoard, new r_BlackboardChangeHandlerInfo[0]) {
        }

        /// <summary>
        /// Handlers are called in sequence order, each only if its IsKeyMatched accepts the type
        /// and key; a null key is replaced by an empty string for both the match and the call.
        /// </summary>
        private void FireChange(e_BlackboardChangeType ae_Type, string as_Key, r_Expirable? ar_OldItem, r_Expirable? ar_NewItem) {
            foreach (var handlerInfo in mk_HandlerInfos) {
                if (handlerInfo.IsKeyMatched(ae_Type, as_Key ?? string.Empty)) {
                    handlerInfo.Handler(mk_SrcBoard, ae_Type, as_Key ?? string.Empty, ar_OldItem, ar_NewItem);
                }
            }
        }

        #region IBlackboard members

        public string GetPrefix() {
            return mk_SrcBoard.GetPrefix();
        }

        public IEnumerable<KeyValuePair<string, r_Expirable>> FindAll(string as_KeySearchPattern) {
            return mk_SrcBoard.FindAll(as_KeySearchPattern);
        }

        public int RemoveAll(string as_KeySearchPattern) {
            // Matching pairs are looked up before removal so their values can still be reported;
            // notifications fire only when the wrapped board reports a positive count.
            var removedPairs = mk_SrcBoard.FindAll(as_KeySearchPattern);
            var removedCount = mk_SrcBoard.RemoveAll(as_KeySearchPattern);
            if (removedCount > 0) {
                foreach (var item in removedPairs) {
                    FireChange(e_BlackboardChangeType.Remove, item.Key, item.Value, null);
                }
            }
            return removedCount;
        }

        public IEnumerable<KeyValuePair<string, r_Expirable>> FindExpired() {
            return mk_SrcBoard.FindExpired();
        }

        public int RemoveExpired() {
            // Same pattern as RemoveAll, but each removed pair is reported as Expire rather than
            // Remove.
            var removedPairs = mk_SrcBoard.FindExpired();
            var removedCount = mk_SrcBoard.RemoveExpired();
            if (removedCount > 0) {
                foreach (var item in removedPairs) {
                    FireChange(e_BlackboardChangeType.Expire, item.Key, item.Value, null);
                }
            }
            return removedCount;
        }

        public void Add(string as_Key, r_Expirable ar_Item) {
            // Handlers fire only after the wrapped Add returns, so an Add that throws produces no
            // notification.
            mk_SrcBoard.Add(as_Key, ar_Item);
            FireChange(e_BlackboardChangeType.Add, as_Key, null, ar_Item);
        }

        public bool ContainsKey(string as_Key) {
            return mk_SrcBoard.ContainsKey(as_Key);
        }

        public ICollection<string> Keys {
            get { return mk_SrcBoard.Keys; }
        }

        public bool Remove(string as_Key) {
            // The old value is captured before removal, because afterwards GetN would no longer
            // find it.
            var oldValue = mk_SrcBoard.GetN(as_Key);

            // Nothing is reported when the wrapped board says the key was absent.
            if (!((IDictionary<string, r_Expirable>)mk_SrcBoard).Remove(as_Key)) {
                return false;
            }

            FireChange(e_BlackboardChangeType.Remove, as_Key, oldValue, null);
            return true;
        }

        public bool TryGetValue(string as_Key, out r_Expirable ar_Item) {
            return mk_SrcBoard.TryGetValue(as_Key, out ar_Item);
        }

        public ICollection<r_Expirable> Values {
            get { return mk_SrcBoard.Values; }
        }

        public r_Expirable this[string as_Key] {
            get { return mk_SrcBoard[as_Key]; }
            set {
                // Reading the old value first decides the change type: a missing key gives a null
                // oldValue and an Add event, while an existing key gives Modify with its previous
                // item.
                var oldValue = mk_SrcBoard.GetN(as_Key);
                ((IDictionary<string, r_Expirable>)mk_SrcBoard)[as_Key] = value;
                var changeType = oldValue.HasValue ? e_BlackboardChangeType.Modify : e_BlackboardChangeType.Add;
                FireChange(changeType, as_Key, oldValue, value);
            }
        }

        bool IBlackboard.TryGetAppliedVersion(out long al_Version) {
            return mk_SrcBoard.TryGetAppliedVersion(out al_Version);
        }

        void IBlackboard.ApplyChanges(long al_Version, IEnumerable<KeyValuePair<string, r_Expirable>> ak_ChangedPairs) {
            // ToList forces this snapshot now, before ApplyChanges mutates the board; a deferred
            // query would read old values after the apply. Only pairs whose key some handler
            // matches under All are captured.
            var changeInfos = (from pair in ak_ChangedPairs
                               where mk_HandlerInfos.Any(handle => handle.IsKeyMatched(e_BlackboardChangeType.All, pair.Key))
                               select new ChangeInfo(pair.Key, mk_SrcBoard.GetN(pair.Key), pair.Value)).ToList();

            mk_SrcBoard.ApplyChanges(al_Version, ak_ChangedPairs);

            // The type of each event is derived by ChangeInfo from the captured old value and the
            // incoming value.
            foreach (var changeInfo in changeInfos) {
                FireChange(changeInfo.Type, changeInfo.Key, changeInfo.OldValue, changeInfo.NewValue);
            }
        }

        bool IBlackboard.RemoveAppliedVersion() {
            return mk_SrcBoard.RemoveAppliedVersion();
        }

        /// <summary>
        /// Holds one pending change from ApplyChanges, pairing the old value before the apply with
        /// the value being applied.
        /// </summary>
        private struct ChangeInfo {
            private readonly string key;
            private r_Expirable? oldValue;
            private r_Expirable newValue;

            public ChangeInfo(string key, r_Expirable? oldValue, r_Expirable newValue) {
                this.oldValue = oldValue;
                this.newValue = newValue;
                this.key = key;
            }

            /// <summary>
            /// An incoming item whose Value is null is reported as Remove. If the old item exists
            /// with a non-null Value, the change is Modify. Otherwise it is Add, so a new item
            /// replacing a null-valued old one counts as Add.
            /// </summary>
            public e_BlackboardChangeType Type {
                get {
                    if (newValue.Value == null) {
                        return e_BlackboardChangeType.Remove;
                    }

                    if (oldValue.HasValue && oldValue.Value.Value != null) {
                        return e_BlackboardChangeType.Modify;
                    }
                    return e_BlackboardChangeType.Add;
                }
            }

            public string Key {
                get { return key; }
            }

            public r_Expirable? OldValue {
                get {
                    return oldValue;
                }
            }

            public r_Expirable? NewValue {
                // For removals the new item is reported as null rather than as an item with a null
                // Value.
                get { return newValue.Value != null ? newValue : (r_Expirable?)null; }
            }

        }

        public void Add(KeyValuePair<string, r_Expirable> ar_Item) {
            Add(ar_Item.Key, ar_Item.Value);
        }

        public void Clear() {
            // Routing through RemoveAll with the pattern "*" gives cleared entries the same Remove
            // notifications as any RemoveAll.
            RemoveAll("*");
        }

        public bool Contains(KeyValuePair<string, r_Expirable> ar_Pair) {
            return mk_SrcBoard.Contains(ar_Pair);
        }

        public void CopyTo(KeyValuePair<string, r_Expirable>[] ak_Array, int ai_ArrayIndex) {
            mk_SrcBoard.CopyTo(ak_Array, ai_ArrayIndex);
        }

        public int Count {
            get { return mk_SrcBoard.Count; }
        }

        public bool IsReadOnly {
            get { return mk_SrcBoard.IsReadOnly; }
        }

        public bool Remove(KeyValuePair<string, r_Expirable> ar_Item) {
            r_Expirable lr_Value;
            // The entry is removed only if the stored value equals the pair's value; Remove(key)
            // then fires the notification.
            if (!TryGetValue(ar_Item.Key, out lr_Value)) {
                return false;
            }

            if (!ar_Item.Value.Equals(lr_Value)) {
                return false;
            }

            return Remove(ar_Item.Key);
        }

        /// <inheritdoc />
        public IEnumerator<KeyValuePair<string, r_Expirable>> GetEnumerator() {
            return mk_SrcBoard.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return ((IEnumerable)mk_SrcBoard).GetEnumerator();
        }

        #endregion

        #region ITrackedBlackboard members

        bool ITrackedBlackboard.TryGetChanges(long? al_MinVersion, out long al_Version, out IEnumerable<KeyValuePair<string, r_Expirable>> ak_ChangedPairs) {
            // Throws NotSupportedException when the wrapped board does not track versions.
            var core = mk_SrcBoard as ITrackedBlackboard;
            if (core == null) {
                throw new NotSupportedException("Underlying blackboard does not implement ITrackedBlackboard interface");
            }
            return core.TryGetChanges(al_MinVersion, out al_Version, out ak_ChangedPairs);
        }

        int ITrackedBlackboard.RemoveDeletionChanges(long? al_MaxVersion) {
            // Same requirement as TryGetChanges.
            var core = mk_SrcBoard as ITrackedBlackboard;
            if (core == null) {
                throw new NotSupportedException("Underlying blackboard does not implement ITrackedBlackboard interface");
            }
            return core.RemoveDeletionChanges(al_MaxVersion);
        }
        #endregion

        /// <inheritdoc />
        public void Dispose() {

        }
    }
}
