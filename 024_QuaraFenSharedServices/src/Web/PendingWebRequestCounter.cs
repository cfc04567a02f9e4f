/*
 * Counts outstanding web requests under a lock and pushes each new count to subscribers of
 * PendingWebRequestCountObservable. The subject does not replay, so a subscriber sees only changes
 * made after it subscribes.
 */
using System;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using System.Reactive.Subjects;

namespace QuaraFen.Shared.Services.Web
{
    public class PendingWebRequestCounter : IPendingWebRequestCounter
    {
        private long pendingWebRequestCount;
        private Subject<long> pendingWebRequestCountSubject;

        [Log]
        public PendingWebRequestCounter(IUnityContainer container)
        {
            pendingWebRequestCount = 0;
            pendingWebRequestCountSubject = new Subject<long>();
        }

        public IObservable<long> PendingWebRequestCountObservable
        {
            get { return pendingWebRequestCountSubject; }
        }

        public void IncreaseCount()
        {
            lock (this)
            {
                PendingWebRequestCount++;
            }
        }
        public void DecreaseCount()
        {
            lock (this)
            {
                PendingWebRequestCount--;
            }
        }

        public long PendingWebRequestCount
        {
            get { return pendingWebRequestCount; }
            private set
            {
                pendingWebRequestCount = value;

                // Negative values are stored but not published: at 0, a DecreaseCount leaves -1
                // silently, and the next IncreaseCount publishes 0.
                if (pendingWebRequestCount < 0)
                    return;

                // OnNext runs inside the caller's lock, so subscribers are notified while it is
                // held.
                pendingWebRequestCountSubject.OnNext(pendingWebRequestCount);
            }
        }
    }
}
