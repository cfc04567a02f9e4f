/*
 * Extension helpers for IMultiBlackboard that hide the r_Expirable wrapper. The readers reduce
 * each result to an id and its stored value. The writers wrap a plain value with an expiration and
 * pass it to the blackboard's own SetMultiple, with the relative-delay and never-expiring forms
 * both going through the absolute-time overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralevio.Common;

namespace Dralevio.Collections.SpecializedT
{
    public static class IMultiBlackboardExt
    {
        /// <summary>
        /// Each result pair maps an id to a (key, r_Expirable) pair, and the triple .Value drops
        /// the matched key and the expiration, leaving the id and the stored object.
        /// </summary>
        public static IEnumerable<KeyValuePair<int, object>> GetMultipleValues(this IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids, string as_Key)
        {
            return ak_Blackboard.GetMultiple(ak_Ids, as_Key).Select((ar_Pair) => new KeyValuePair<int, object>(ar_Pair.Key, ar_Pair.Value.Value.Value));
        }
        public static IEnumerable<KeyValuePair<int, object>> FindAllMultipleValues(this IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids, string as_KeySearchPattern)
        {
            return ak_Blackboard.FindAllMultiple(ak_Ids, as_KeySearchPattern).Select((ar_Pair) => new KeyValuePair<int, object>(ar_Pair.Key, ar_Pair.Value.Value.Value));
        }
        public static void SetMultiple(this IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids, string as_Key, object ak_Value, DateTime ar_ExpirationTime)
        {
            ak_Blackboard.SetMultiple(ak_Ids, as_Key, new r_Expirable(ak_Value, ar_ExpirationTime));
        }
        /// <summary>
        /// The delay becomes an absolute UTC time at call time, so a 10-minute delay at 12:00 UTC
        /// expires at 12:10 UTC.
        /// </summary>
        public static void SetMultiple(this IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids, string as_Key, object ak_Value, TimeSpan ar_ExpirationDelay)
        {
            SetMultiple(ak_Blackboard, ak_Ids, as_Key, ak_Value, DateTime.UtcNow.Add(ar_ExpirationDelay));
        }
        public static void SetMultipleValues(this IMultiBlackboard ak_Blackboard, IEnumerable<int> ak_Ids, string as_Key, object ak_Value)
        {
            SetMultiple(ak_Blackboard, ak_Ids, as_Key, ak_Value, r_Expirable.NeverExpiredTime);
        }

    }
}
