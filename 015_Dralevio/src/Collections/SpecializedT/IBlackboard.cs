using System;
using System.Collections.Generic;
using Dralevio.Common;

namespace Dralevio.Collections.SpecializedT
{
    /// <summary>
    /// Expiring values by key. Search patterns match keys with '*' as a wildcard.
    /// </summary>
    public interface IBlackboard : IDictionary<string, r_Expirable>, IDisposable
    {
        string GetPrefix();
        IEnumerable<KeyValuePair<string, r_Expirable>> FindAll(string as_KeySearchPattern);
        int RemoveAll(string as_KeySearchPattern);
        IEnumerable<KeyValuePair<string, r_Expirable>> FindExpired();
        int RemoveExpired();
        bool TryGetAppliedVersion(out long al_Version);
        /// <summary>
        /// Applies a batch of changes of a version; an item with a null Value deletes its key.
        /// </summary>
        void ApplyChanges(long al_Version, IEnumerable<KeyValuePair<string, r_Expirable>> ak_ChangedPairs);
        bool RemoveAppliedVersion();
    }

    /// <summary>
    /// A blackboard that keeps the versions of its changes.
    /// </summary>
    public interface ITrackedBlackboard : IBlackboard
    {
        bool TryGetChanges(long? al_MinVersion, out long al_Version, out IEnumerable<KeyValuePair<string, r_Expirable>> ak_ChangedPairs);
        int RemoveDeletionChanges(long? al_MaxVersion);
    }

    /// <summary>
    /// The blackboards of many items at once, by item id.
    /// </summary>
    public interface IMultiBlackboard : IDisposable
    {
        IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> GetMultiple(IEnumerable<int> ak_Ids, string as_Key);
        IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> FindAllMultiple(IEnumerable<int> ak_Ids, string as_KeySearchPattern);
        void SetMultiple(IEnumerable<int> ak_Ids, string as_Key, r_Expirable ar_Item);
        int RemoveMultiple(IEnumerable<int> ak_Ids, string as_Key);
        int RemoveAllMultiple(IEnumerable<int> ak_Ids, string as_KeySearchPattern);
    }

    public interface IBlackboardManager
    {
        IBlackboard Get(string as_KeyPrefix);
    }

    public interface IMultiBlackboardManager
    {
        IBlackboard Get(int ai_Id, string as_KeyPrefix);
        ITrackedBlackboard GetTracked(int ai_Id, string as_KeyPrefix);
        IMultiBlackboard GetMulti(string as_KeyPrefix);
        void AddChangeHandler(string as_KeyPrefix, e_BlackboardChangeType ae_ChangeTypes, BlackboardChangeHandler ak_Handler);
        void RemoveChangeHandler(BlackboardChangeHandler ak_Handler);
        void RemoveExpired();
    }

    [Flags]
    public enum e_BlackboardChangeType
    {
        Add = 1,
        Modify = 2,
        Remove = 4,
        Expire = 8,
        All = Add | Modify | Remove | Expire,
    }

    public delegate void BlackboardChangeHandler(IBlackboard ak_Blackboard, e_BlackboardChangeType ae_Type, string as_Key, r_Expirable? ar_OldItem, r_Expirable? ar_NewItem);

    /// <summary>
    /// A change handler with the key prefix and the change types it is called for.
    /// </summary>
    public struct r_BlackboardChangeHandlerInfo : IEquatable<r_BlackboardChangeHandlerInfo>
    {
        public readonly string Prefix;
        public readonly e_BlackboardChangeType Types;
        public readonly BlackboardChangeHandler Handler;

        public r_BlackboardChangeHandlerInfo(string as_Prefix, e_BlackboardChangeType ae_Types, BlackboardChangeHandler ak_Handler)
        {
            Prefix = as_Prefix ?? string.Empty;
            Types = ae_Types;
            Handler = ak_Handler;
        }

        public bool IsKeyMatched(e_BlackboardChangeType ae_Type, string as_Key)
        {
            return (Types & ae_Type) != 0 && as_Key.StartsWith(Prefix, StringComparison.Ordinal);
        }

        public bool Equals(r_BlackboardChangeHandlerInfo ar_Other)
        {
            return Prefix == ar_Other.Prefix && Types == ar_Other.Types && Equals(Handler, ar_Other.Handler);
        }

        public override bool Equals(object ak_Obj)
        {
            return ak_Obj is r_BlackboardChangeHandlerInfo && Equals((r_BlackboardChangeHandlerInfo)ak_Obj);
        }

        public override int GetHashCode()
        {
            return Prefix.GetHashCode() ^ (int)Types;
        }
    }

    public static class IBlackboardExt
    {
        /// <summary>
        /// The item of the key, or null.
        /// </summary>
        public static r_Expirable? GetN(this IBlackboard ak_Blackboard, string as_Key)
        {
            r_Expirable lr_Item;
            return ak_Blackboard.TryGetValue(as_Key, out lr_Item) ? lr_Item : (r_Expirable?)null;
        }

        public static bool TryGetValue<T>(this IBlackboard ak_Blackboard, string as_Key, out T ak_Value)
        {
            DateTime ldt_ExpirationTime;
            return TryGet(ak_Blackboard, as_Key, out ak_Value, out ldt_ExpirationTime);
        }

        public static bool TryGet<T>(this IBlackboard ak_Blackboard, string as_Key, out T ak_Value, out DateTime ar_ExpirationTime)
        {
            r_Expirable lr_Item;
            if (ak_Blackboard.TryGetValue(as_Key, out lr_Item) && lr_Item.Value is T)
            {
                ak_Value = (T)lr_Item.Value;
                ar_ExpirationTime = lr_Item.ExpirationTime;
                return true;
            }
            ak_Value = default(T);
            ar_ExpirationTime = default(DateTime);
            return false;
        }

        public static void Set(this IBlackboard ak_Blackboard, string as_Key, object ak_Value, DateTime ar_ExpirationTime)
        {
            ak_Blackboard[as_Key] = new r_Expirable(ak_Value, ar_ExpirationTime);
        }

        public static void Set(this IBlackboard ak_Blackboard, string as_Key, object ak_Value, TimeSpan ar_ExpirationDelay)
        {
            Set(ak_Blackboard, as_Key, ak_Value, DateTime.UtcNow.Add(ar_ExpirationDelay));
        }

        public static void SetValue(this IBlackboard ak_Blackboard, string as_Key, object ak_Value)
        {
            Set(ak_Blackboard, as_Key, ak_Value, r_Expirable.NeverExpiredTime);
        }
    }
}
