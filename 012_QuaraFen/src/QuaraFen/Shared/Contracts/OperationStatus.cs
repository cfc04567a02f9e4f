using System;

namespace QuaraFen.Shared.Contracts
{
    public enum OperationStatus
    {
        NotInvokedYet,
        Running,
        Completed,
    }

    public delegate void ProgressEventHandler(object sender, EventArgs e);

    public delegate void SuccessfulCompletionCallback<T>(IAsyncOperation<T> operation, T result);
}
