/*
 * Constructing waits for the named mutex; Dispose releases it and must run on the same thread that
 * constructed it.
 */
using System;
using System.Threading;

namespace QuaraFen.Shared.Services.BroadcastChangeTracker
{
    class ProcessWideLock : IDisposable
    {
        Mutex mutex;

        public ProcessWideLock (string name) 
        {
            mutex = new Mutex(false, name);
            mutex.WaitOne();
        }

        public void Dispose()
        {
            mutex.ReleaseMutex();
        }
    }
}
