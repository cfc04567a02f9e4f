using System;
using System.Windows.Threading;
using Unity;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared
{
    public abstract class AsyncOperationBase : IAsyncOperation
    {
        protected OperationStatus operationStatus;
        protected CompletionStatus completionStatus;
        protected object dataObject;
        protected object result;
        protected Exception error;
        protected System.Threading.ManualResetEvent completionEvent;
        protected System.Threading.ManualResetEvent abortEvent;
        protected Dispatcher dispatcher;
        protected IUnityContainer container;
        protected bool isRetryable;

        public AsyncOperationBase(IUnityContainer container)
        {
            // The dispatcher is resolved once here, so all events are posted to the thread that
            // owns it, regardless of which thread completes the operation.
            dispatcher = container.Resolve<Dispatcher>();
            this.container = container;

            operationStatus = OperationStatus.NotInvokedYet;
            completionStatus = CompletionStatus.Succeeded;

            completionEvent = new System.Threading.ManualResetEvent(false);
            abortEvent = new System.Threading.ManualResetEvent(false);
        }

        #region Public Members

        public object DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }

        public virtual bool IsRetryable
        {
            get { return isRetryable; }
        }

        public OperationStatus OperationStatus
        {
            get { return operationStatus; }
        }

        public CompletionStatus CompletionStatus
        {
            get { return completionStatus; }
        }

        public object Result
        {
            get { return result; }
        }

        public Exception Error
        {
            get { return error; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { return completionEvent; }
        }

        public bool IsCompleted
        {
            // Polls the completion event without blocking; it stays set after completion until
            // Reset is called.
            get { return completionEvent.WaitOne(0); }
        }

        public float Current
        {
            get;
            set;
        }

        public void BeginInvoke()
        {
            // Locking on this serializes invocation with OnCompletion, so a completion raised
            // synchronously inside OnBeginInvoke re-enters the same lock on the same thread.
            lock (this)
            {
                if (operationStatus != OperationStatus.NotInvokedYet)
                    throw new InvalidOperationException("This asynchronous operations cannot be invoked twice.");

                // Clears state left from a previous run, so a reset operation starts as a success
                // with no error.
                completionStatus = CompletionStatus.Succeeded;
                error = null;

                try
                {
                    Fire_BeforeBegin();

                    // The attribute of this asynchronous operation is updated by this call.
                    OnBeginInvoke(ref operationStatus);

                    // A derived class that leaves the status unchanged is treated as a failure,
                    // because otherwise no completion could ever be reported.
                    if (operationStatus == OperationStatus.NotInvokedYet)
                        throw new Exception("Operation status must be changed.");
                }
                catch (Exception e)
                {
                    // If the operation never reached Running, it is marked Running here so that
                    // OnCompletion accepts the fault and reports it.
                    if (operationStatus != OperationStatus.Running)
                    {
                        // This is an internal error. The asynchronous operation has not started yet
                        // and therefore it cannot be canceled.
                        if (operationStatus == OperationStatus.NotInvokedYet)
                            operationStatus = OperationStatus.Running;
                        OnCompletion(CompletionStatus.Faulted, e);
                    }
                    else
                    {
                        // The error is kept so it is reported once the aborted operation calls
                        // OnCompletion.
                        error = e;
                        // This is an abortable error, it is supposed that the operation is stopped after this.
                        BeginAbort();
                    }
                }
            }
        }

        // Returns True if the operation exists and is abortable; otherwise, False.

        public bool BeginAbort()
        {
            // Only a running operation can be aborted; not-yet-invoked and completed operations
            // return false.
            if (OperationStatus != OperationStatus.Running)
                return false;

            OnAbort();
            return true;
        }

        public void Reset()
        {
            if (!IsRetryable)
                throw new InvalidOperationException("This asynchronous operations cannot be reset. It is not retryable.");

            // Waits for the aborted run to signal completion before allowing a new invocation;
            // this blocks if the derived class never calls OnCompletion.
            if (BeginAbort())
                completionEvent.WaitOne();

            completionEvent.Reset();
            abortEvent.Reset();
            operationStatus = OperationStatus.NotInvokedYet;
        }

        #endregion

        #region Events

        public event ProgressEventHandler ProgressChanged;

        public event AsyncOperationCallback BeforeBegin;

        public event AsyncOperationCallback Completed;


        #endregion

        #region Abstract protected methods

        // Derived classes must call "OnCompletion" at some time.

        protected abstract void OnBeginInvoke(ref OperationStatus status);

        #endregion

        #region Virtual/static protected methods

        // The abort event is activated.

        // This method is virtual because derived classes may contain additional abort methods.

        protected virtual void OnAbort()
        {
            abortEvent.Set();
        }

        // Completes the running operation.
        // - Change operation status from "Running" to "Completed"
        // - Fire the completion events

        protected virtual void OnCompletion(CompletionStatus completionStatus, Exception error)
        {
            lock (this)
            {
                // Completion is accepted only once per run; later calls are ignored, so their
                // status and error are discarded.
                if (operationStatus != OperationStatus.Running)
                    return;

                // Has an exception occured?
                if (error != null)
                {
                    // Store the error to provide error handler with context 
                    this.error = error;
                    // Any supplied exception forces Faulted, whatever status the caller passed.
                    this.completionStatus = CompletionStatus.Faulted;
                }
                else
                {
                    this.completionStatus = completionStatus;
                }

                operationStatus = OperationStatus.Completed;
                completionEvent.Set();
            }

            // Events are fired outside the lock so handlers cannot hold it while they run.
            Fire_CompletionEvents();
        }

        #endregion

        #region Private/internal methods fireing the events

        protected void Fire_BeforeBegin()
        {
            // The delegate is copied first so an unsubscribe between the check and the call cannot
            // cause a null invocation.
            AsyncOperationCallback BeforeBegin = this.BeforeBegin;
            if (BeforeBegin != null)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => BeforeBegin(this)));
            }
        }

        protected void Fire_ProgressChanged(EventArgs e)
        {
            ProgressEventHandler progressChanged = ProgressChanged;
            if (progressChanged != null)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => progressChanged(this, e)));
            }
        }

        protected virtual void Fire_CompletionEvents()
        {
            AsyncOperationCallback completed = Completed;
            if (completed != null)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => completed(this)));
            }
        }

        #endregion
    }
}
