/*
 * Pairs an asynchronous operation with a text description for queueing.
 */
namespace QuaraFen.Shared.Contracts
{
    public class Job
    {
        public IAsyncOperation Operation;
        public string Description;
    }
}
