/*
 * Operation outcomes numbered 0 to 3; Succeeded, Faulted and Cancelled alias values 1, 2 and 3.
 */
namespace QuaraFen.Shared.Contracts
{
    public enum CompletionStatus
    {
        Unknown,
        Successful,
        Failed,
        Aborted,
        Succeeded = Successful,
        Faulted = Failed,
        Cancelled = Aborted,
    }
}
