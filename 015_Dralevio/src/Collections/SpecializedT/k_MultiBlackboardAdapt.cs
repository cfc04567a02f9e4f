/*
 * Binds a multi-id blackboard to one fixed set of ids, so callers can read, write and remove a key
 * across all of them without passing the ids again. An optional offset shifts the caller's ids
 * into the blackboard's id space on the way in and shifts result ids back on the way out. The
 * adapter owns the wrapped blackboard and disposes it. A companion extension class builds the
 * r_Expirable from a value and an expiration and calls the adapter's SetMultiple.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralevio.Common;

namespace Dralevio.Collections.SpecializedT
{
    public class k_MultiBlackboardAdapt : IDisposable
    {
        private IMultiBlackboard mk_Blackboard;
        private IEnumerable<int> mk_Ids;
        private int mi_IdOffset;

        public k_MultiBlackboardAdapt(IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids)
        {
            mk_Blackboard = ak_Blackboard;
            // The sequence is stored as given, so a lazy sequence is enumerated again on each call
            // and later changes to it are seen.
            mk_Ids = ak_Ids;
        }
        public k_MultiBlackboardAdapt(IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids, int ai_IdOffset)
        {
            mk_Blackboard = ak_Blackboard;
            // The shifted ids are copied into an array once, so the offset is applied a single
            // time; for example, ids {1, 2} with offset 100 become {101, 102}.
            mk_Ids = ai_IdOffset != 0 ? ak_Ids.Select((ai_Id) => ai_Id + ai_IdOffset).ToArray() : ak_Ids;
            mi_IdOffset = ai_IdOffset;
        }

        public IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> GetMultiple(string as_Key)
        {
            IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> lk_Result = mk_Blackboard.GetMultiple(mk_Ids, as_Key);
            // Undoes the constructor's shift so the keys match the caller's ids: a result for id
            // 101 with offset 100 comes back as 1. When the offset is zero the result passes
            // through untouched.
            return mi_IdOffset != 0 ? lk_Result.Select((ar_Pair) => new KeyValuePair<int, KeyValuePair<string, r_Expirable>>(ar_Pair.Key - mi_IdOffset, ar_Pair.Value)) : lk_Result;
        }
        public IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> FindAllMultiple(string as_KeySearchPattern)
        {
            IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> lk_Result = mk_Blackboard.FindAllMultiple(mk_Ids, as_KeySearchPattern);
            return mi_IdOffset != 0 ? lk_Result.Select((ar_Pair) => new KeyValuePair<int, KeyValuePair<string, r_Expirable>>(ar_Pair.Key - mi_IdOffset, ar_Pair.Value)) : lk_Result;
        }
        public void SetMultiple(string as_Key, r_Expirable ar_Item)
        {
            mk_Blackboard.SetMultiple(mk_Ids, as_Key, ar_Item);
        }
        /// <summary>
        /// Only a count comes back from the removal, so there are no ids to shift back.
        /// </summary>
        public int RemoveMultiple(string as_Key)
        {
            return mk_Blackboard.RemoveMultiple(mk_Ids, as_Key);
        }
        public int RemoveAllMultiple(string as_KeySearchPattern)
        {
            return mk_Blackboard.RemoveAllMultiple(mk_Ids, as_KeySearchPattern);
        }

        public void Dispose()
        {
            // Nulling the field makes a second Dispose call do nothing, so the blackboard is not
            // disposed twice.
            if (mk_Blackboard == null) return;
            mk_Blackboard.Dispose();
            mk_Blackboard = null;
        }
    }
    public static class k_MultiBlackboardAdaptExt
    {
        public static void SetMultiple(this k_MultiBlackboardAdapt ak_Adapt, string as_Key, object ak_Value, DateTime ar_ExpirationTime)
        {
            ak_Adapt.SetMultiple(as_Key, new r_Expirable(ak_Value, ar_ExpirationTime));
        }
        public static void SetMultiple(this k_MultiBlackboardAdapt ak_Adapt, string as_Key, object ak_Value, TimeSpan ar_ExpirationDelay)
        {
            // The delay is resolved against the current UTC time when this call is made.
            SetMultiple(ak_Adapt, as_Key, ak_Value, DateTime.UtcNow.Add(ar_ExpirationDelay));
        }
        public static void SetMultipleValues(this k_MultiBlackboardAdapt ak_Adapt, IEnumerable<int> ak_Ids, string as_Key, object ak_Value)
        {
            SetMultiple(ak_Adapt, as_Key, ak_Value, r_Expirable.NeverExpiredTime);
        }
    }
}
