/*
 * Runs queued asynchronous jobs one at a time and reports their progress through event aggregator
 * events. Any change to the observable jobs collection calls StartNextJob while no job is
 * executing. StartNextJob starts the first job that is not cancelled on a thread-pool thread and
 * hooks its Completed event. The completion work is posted to a lazily resolved dispatcher, where
 * it clears executingJob, removes the job, counts it as done and starts the next one. maxJobs and
 * doneJobs feed the progress events, and a cancel event empties the queue and resets them.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Services.JobQueueService
{
    public class JobQueueService : IJobQueueService
    {
        private ObservableCollection<Job> jobs;
        private Job executingJob;
        private int maxJobs;
        private int doneJobs;
        private bool showingProgress;

        private IUnityContainer container;
        private FileCopyProgressEvent progressEvent;
        private Dispatcher dispatcher;

        /// <summary>
        /// Resolved on first use; completion steps are posted here, so they run on this
        /// dispatcher's thread instead of the thread that raised Completed.
        /// </summary>
        private Dispatcher ThreadDispatcher
        {
            get
            {
                if (dispatcher == null)
                {
                    dispatcher = container.Resolve<Dispatcher>();
                }

                return dispatcher;
            }
        }

        [Log]
        public JobQueueService(IUnityContainer container)
        {
            this.container = container;
            jobs = new ObservableCollection<Job>();

            this.maxJobs = 0;
            this.doneJobs = 0;
            this.showingProgress = false;

            // The same event is used to publish progress and to receive it, so ProgresEventFired
            // also sees this service's own publications and acts only when Cancel is set.
            this.progressEvent = container.Resolve<IEventAggregator>().GetEvent<FileCopyProgressEvent>();
            this.progressEvent.Subscribe(this.ProgresEventFired);

            jobs.CollectionChanged += Jobs_CollectionChanged;
        }

        public void ProgresEventFired(ProgressEventArgument args)
        {
            if (args.Cancel)
            {
                maxJobs = 0;
                doneJobs = 0;
                showingProgress = false;

                // Clear raises CollectionChanged; with maxJobs already zero, StartNextJob finds no
                // job and publishes no completed event.
                jobs.Clear();
            }
        }

        private void Jobs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The Remove in the completion callback also lands here after executingJob is cleared,
            // so the callback's own StartNextJob call then returns early if a job was started.
            if (executingJob == null)
            {
                StartNextJob();
            }
        }

        public void StartNextJob()
        {
            if (executingJob != null)
            {
                return;
            }

            var startedOneJob = false;
            foreach (var job in jobs)
            {
                // Cancelled jobs are skipped but left in the collection; the completion callback
                // also does not remove them.
                if (job.Operation.CompletionStatus == CompletionStatus.Cancelled) continue;

                // The lambda captures this iteration's job, so the completion removes exactly the
                // job that was started.
                AsyncOperationCallback operationCallback = (asyncOp) =>
                {
                    this.ThreadDispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            // Cleared here, where the finished job is taken off, so a queue change
                            // before this can't start that job again.
                            executingJob = null;

                            if (job.Operation.CompletionStatus != CompletionStatus.Cancelled)
                            {
                                jobs.Remove(job);
                            }

                            doneJobs++;

                            StartNextJob();
                        }));
                };

                IAsyncOperation completionEvent = job.Operation;
                completionEvent.Completed += operationCallback;

                var executeSyncOp = new WaitCallback(
                    (o) =>
                    {
                        job.Operation.BeginInvoke();
                    });

                // BeginInvoke runs on a pool thread, so StartNextJob returns without waiting for
                // the job.
                ThreadPool.QueueUserWorkItem(executeSyncOp);

                executingJob = job;
                startedOneJob = true;
                break;
            }

            if (startedOneJob)
            {
                if (!showingProgress)
                {
                    container.Resolve<IEventAggregator>().GetEvent<ShowFileCopyProgressEvent>().Publish(null);
                    showingProgress = true;
                }

                // For example, after three jobs are queued, the first start reports 0 of 3, and
                // after it completes the next start reports 1 of 3.
                this.progressEvent.Publish(new ProgressEventArgument() { Progress = doneJobs, Total = maxJobs, Description = executingJob.Description });
            }
            else
            {
                executingJob = null;
                lock (this)
                {
                    // Guarded so the completed event is published once per batch; after a cancel
                    // has zeroed maxJobs, nothing is published.
                    if (maxJobs > 0)
                    {
                        maxJobs = 0;
                        doneJobs = 0;
                        showingProgress = false;

                        this.progressEvent.Publish(new ProgressEventArgument() { Completed = true });
                    }
                }

            }
        }

        public Job CreateJob(IAsyncOperation operation, string description)
        {
            return new Job()
            {
                Description = description,
                Operation = operation
            };
        }

        public void AddRange(System.Collections.Generic.IEnumerable<Job> arg)
        {
            // The sequence is read only once; each Add may already start a job, so with three jobs
            // the first progress event can show a Total of 1.
            var argList = arg.ToList();

            foreach (var job in argList)
            {
                this.Add(job);
            }
        }

        public void Add(Job job)
        {
            // maxJobs is incremented before jobs.Add because Add raises CollectionChanged, which
            // may start this job and publish Total straight away.
            maxJobs++;
            jobs.Add(job);
        }
    }
}
