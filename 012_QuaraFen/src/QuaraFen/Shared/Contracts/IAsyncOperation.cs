using System;
using System.Threading;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    /// Contract for an operation run in the background, with progress and completion events.
    /// </summary>
    public interface IAsyncOperation
    {
        #region Properties and fields

        /// <summary>
        ///     This property can be used to set or retrieve a corresponding object that this IAsyncOperation shall be associated
        ///     with.
        /// </summary>
        object DataObject { get; set; }

        /// <summary>
        ///     Indicates whether or not the operation supports retry-functionality.
        /// </summary>
        bool IsRetryable { get; }

        /// <summary>
        ///     Represents the actual and internal status of the operation.
        /// </summary>
        OperationStatus OperationStatus { get; }

        /// <summary>
        ///     Represents the result of the operation.
        /// </summary>
        CompletionStatus CompletionStatus { get; }

        /// <summary>
        ///     Returns the result of the operation. Note that an implementing entity may return an empty result
        ///     depending on the CompletionStatus.
        /// </summary>
        object Result { get; }

        /// <summary>
        ///     Returns an exception object when an error occurred.
        /// </summary>
        Exception Error { get; }

        /// <summary>
        ///     Represents the precentage of completion (in the range from 0 to 1).
        /// </summary>
        float Current { get; }

        /// <summary>
        ///     Can be used to wait for the completion of the process.
        /// </summary>
        WaitHandle AsyncWaitHandle { get; }

        /// <summary>
        ///     Indicates whether the process has already been completed and the Completed event has already been fired.
        /// </summary>
        bool IsCompleted { get; }

        #endregion

        #region Methods

        void BeginInvoke();

        /// <summary>
        /// Returns whether the abort request was accepted.
        /// </summary>
        bool BeginAbort();

        /// <summary>
        /// Returns the operation to a state in which it can be started again.
        /// </summary>
        void Reset();
        #endregion

        #region Events

        /// <summary>
        /// Raised before the operation starts.
        /// </summary>
        event AsyncOperationCallback BeforeBegin;

        event ProgressEventHandler ProgressChanged;

        /// <summary>
        /// Raised whatever the outcome; CompletionStatus then tells success from failure or abort.
        /// </summary>
        event AsyncOperationCallback Completed;
        #endregion
    }

    /// <summary>
    /// Typed variant whose Result hides the object Result of the base interface.
    /// </summary>
    public interface IAsyncOperation<T> : IAsyncOperation
    {
        #region Properties and fields

        /// <summary>
        ///     Represents the result of the operation.
        /// </summary>
        new T Result { get; }
        #endregion

        #region Events

        /// <summary>
        /// Raised only on successful completion, with the typed result.
        /// </summary>
        event SuccessfulCompletionCallback<T> Succeeded;
        #endregion
    }
}
