/*
 * Counts pending web requests through increase and decrease calls, exposing the count directly and
 * as an observable stream of values.
 */
using System;

namespace QuaraFen.Shared.Contracts
{
    public interface IPendingWebRequestCounter
    {
        #region Methods

        void IncreaseCount();

        void DecreaseCount();
        #endregion

        #region Properties and fields

        long PendingWebRequestCount { get; }

        IObservable<long> PendingWebRequestCountObservable { get; }

        #endregion
    }
}
