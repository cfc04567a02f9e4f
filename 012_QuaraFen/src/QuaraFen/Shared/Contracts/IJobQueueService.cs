/*
 * Wraps an asynchronous operation with a description as a Job and queues jobs one at a time or in
 * batches.
 */
using System.Collections.Generic;

namespace QuaraFen.Shared.Contracts
{
    public interface IJobQueueService
    {
        #region Methods

        Job CreateJob(IAsyncOperation operation, string description);

        void AddRange(IEnumerable<Job> jobs);

        void Add(Job job);
        #endregion
    }
}
