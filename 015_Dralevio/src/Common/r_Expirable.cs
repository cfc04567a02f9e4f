using System;

namespace Dralevio.Common
{
    /// <summary>
    /// A value with the UTC time after which it is no longer valid. The value types a blackboard
    /// service carries are known types (Mono's WCF reads no service known types).
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(Dralevio.Longinus.Common.SyncFolder.k_MachineSyncTaskState))]
    public struct r_Expirable
    {
        public static readonly DateTime NeverExpiredTime = DateTime.MaxValue;

        public readonly object Value;
        public readonly DateTime ExpirationTime;

        public r_Expirable(object ak_Value) : this(ak_Value, NeverExpiredTime)
        {
        }

        public r_Expirable(object ak_Value, DateTime ar_ExpirationTime)
        {
            Value = ak_Value;
            ExpirationTime = ar_ExpirationTime;
        }
    }
}
