using System;

namespace Dralevio.Common.Diagnostics
{
    /// <summary>
    /// Limits the load taken on within a time span to MaxLoad.
    /// </summary>
    public interface IWorkLoadLimiter<T>
    {
        TimeSpan Span { get; }
        T MaxLoad { get; }
        DateTime LastLoadTime { get; }
        void Reset();
        /// <summary>
        /// Takes on the load; false when the limiter is overloaded by it.
        /// </summary>
        bool TryLoad(T ak_Count, DateTime ar_Time);
        /// <summary>
        /// Takes on the load; a k_WorkLoadException when the limiter is overloaded by it.
        /// </summary>
        void Load(T ak_Count, DateTime ar_Time);
    }

    public class k_WorkLoadException<T> : Exception
    {
        public k_WorkLoadException(IWorkLoadLimiter<T> ak_Limiter, T ak_Load, T ak_MaxLoad)
            : base(String.Format("Work load {0} exceeds the limit of {1} per {2}.", ak_Load, ak_MaxLoad, ak_Limiter.Span))
        {
        }
    }
}
