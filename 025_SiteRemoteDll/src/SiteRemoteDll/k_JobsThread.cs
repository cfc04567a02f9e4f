using System;
using System.Collections.Generic;
using System.Threading;
using Dralevio.Longinus.Common.JobSystem;
using SiteRemoteDll.ServiceClient;
using GarmeVanRuntimeLib;

namespace SiteRemoteDll
{
	/// <summary>
	/// Worker thread that polls the service for jobs, starts at most one new job per cycle and
	/// sends each finished job's result back.
	/// </summary>
	class k_JobsThread : IJobCompleteCallback
	{
		protected int mi_PollInterval;
		protected IGarmeVan mk_GarmeVan;
		protected k_ClientJobServiceClient mk_ClientJobServiceClient;
		protected List<k_ClientJobBase> mk_CommandQueue;
		private List<k_Job> mk_PendingJobs;
		protected Thread mk_Thread;
		protected AutoResetEvent mk_StoppingEvent;
		protected AutoResetEvent mk_JobCompleteEvent;
		/// <summary>
		/// Service poll period in ms while no jobs are pending; 100 ms is used only for the first
		/// wait.
		/// </summary>
		protected int mi_ServisePollInterval = 30000;
		private bool mb_ResetAfterConfigJob;

		public k_JobsThread()
		{
			mk_StoppingEvent = new AutoResetEvent(false);
			mk_JobCompleteEvent = new AutoResetEvent(false);
			mi_PollInterval = 100;
		}

		~k_JobsThread()
		{
			mk_GarmeVan = null;
			mk_ClientJobServiceClient = null;
		}

		public void SetGarmeVan(IGarmeVan ak_GarmeVan)
		{
			mk_GarmeVan = ak_GarmeVan;
		}

		public void Start()
		{
			// reset to initial value to check the network service once
			mb_ResetAfterConfigJob = true;

			mk_ClientJobServiceClient = new k_ClientJobServiceClient();
			// Without a valid service client no thread is started, so Abort does nothing.
			if (!mk_ClientJobServiceClient.EnsureValid())
			{
				mk_ClientJobServiceClient = null;
				return;
			}

			if (mk_Thread == null)
			{
				mk_Thread = new Thread(RunProc);
				mk_Thread.Name = "SiteRemoteJobsThread";
				mk_Thread.Start();
			}
		}

		public void Abort()
		{
			if (mk_Thread != null)
			{
				mk_StoppingEvent.Set();

				// Waits up to 500 ms for a clean exit; otherwise the thread is aborted, and the
				// jobs are aborted and flushed here instead of by RunProc.
				if (!mk_Thread.Join(500))
				{
					mk_Thread.Abort();

					foreach (var k_Command in mk_CommandQueue)
						k_Command.Abort();

					Thread.Sleep(200);

					ResponseComplete(true);
				}

				mk_Thread = null;
				mk_CommandQueue.Clear();
				mk_ClientJobServiceClient.Dispose();
			}
		}

		#region IJobCompleteCallback Members

		public void OnJobComplete(k_ClientJobBase ak_Job)
		{
			// Called from job threads as well; the lock keeps it from racing with
			// ResponseComplete.
			lock (this)
			{
				ak_Job.Pending = false;
				mk_JobCompleteEvent.Set();
			}
		}

		public void ResponseComplete(bool ab_Aborted)
		{
			lock (this)
			{
				// send all completed jobs
				bool restartGarmeVan = false;

				int index = 0;

				while (index < mk_CommandQueue.Count)
				{
					k_ClientJobBase job = mk_CommandQueue[index];

					// Still-running jobs stay queued. While any job runs, the config-job restart
					// is disarmed so GarmeVan cannot be made to restart again and again.
					if (job.Pending && !ab_Aborted)
					{
						++index;

						// don't try to reset a second time (otherwise GarmeVan may constantly restart) 
						mb_ResetAfterConfigJob = false;
						continue;
					}

					// don't leave this to the job's destructur because we are going to access ms_JobId etc.
					mk_CommandQueue.RemoveAt(index);

					// Jobs with a null id, such as the internal restart and shutdown jobs, are
					// dropped without reporting anything.
					if (job.JobId != null)
					{
						int err = job.ErrorCode;
						// When there is no error code, the result is mapped to an HRESULT. For
						// example, Result 0 on a job aborted while still pending is reported as
						// E_ABORT.
						if (err == 0)
						{
							switch (job.Result)
							{
								case 0:
									if (job.Pending)
										err = unchecked((int)0x80004004L); // E_ABORT
									break;

								case (int)k_ClientJobBase.e_Errors.eIncompleteJobInfo:
								case (int)k_ClientJobBase.e_Errors.eInvalidCommand:
									err = unchecked((int)0x80070057L); // E_INVALIDARG
									break;

								default:
									err = unchecked((int)0x80004005L); // E_FAIL
									break;
							}
						}

						if (err != 0 && mk_GarmeVan != null)
						{
							// workaround for SK4 core service to make job failures visible in logfiles
							object dummy = null;
							var logfile = mk_GarmeVan.Logfile as GarmeVanRuntimeLib.ILogfile2;
							if (logfile != null)
							{
								string s_Message = string.Format("Job failed: name: {0} id: {1} error: {2}",
									job.Name, job.JobId, job.ErrorMsg);
								logfile.Write(6000, 20, "SiteRemote", s_Message, ref dummy);
							}
						}

						mk_ClientJobServiceClient.SendJobResult(job.JobId, err, job.ErrorMsg);

						if (mb_ResetAfterConfigJob
							&& err == 0
							&& job is k_ChangeConfigJob)
						{
							restartGarmeVan = true;
						}

						mb_ResetAfterConfigJob = false;
					}
				}

				if (restartGarmeVan)
				{
					var k_Sc = new k_Job();
					k_Sc.Id = null;	// don't send GarmeVan.Restart back to server, it doesn't know what to do with it
					k_Sc.Method = "GarmeVan.Restart";
					k_Sc.Params = null;
					// Put at the front so the restart runs before any other pending job.
					mk_PendingJobs.Insert(0, k_Sc);
				}
			}
		}

		#endregion IJobCompleteCallback Members

		public void RunProc()
		{
			mk_CommandQueue = new List<k_ClientJobBase>();
			mk_PendingJobs = new List<k_Job>();

			var k_Events = new AutoResetEvent[] { mk_StoppingEvent, mk_JobCompleteEvent };

			bool b_Quit = true;

			do
			{
				switch (WaitHandle.WaitAny(k_Events, mi_PollInterval, false))
				{
					case WaitHandle.WaitTimeout:
						{
							// The shared lock keeps this from interleaving with ResponseComplete
							// and OnJobComplete.
							lock (this)
							{
								// The service is polled again only once the local backlog is
								// empty.
								if (mk_PendingJobs.Count == 0)
									if (mk_ClientJobServiceClient.PollGarmeVanJob(ref mk_PendingJobs))
									{
										// if event RemoteClient.WindowsSessionWillEnd is sent
										// stop any running jobs (perhaps show a notice) and prepare
										// for shutdown
										k_Job k_JobWindowsSessionWillEnd = null;
										if (mk_PendingJobs.Count != 0)
											foreach (var k_Job in mk_PendingJobs)
												if (k_Job.Method.StartsWith("Event.RemoteClient.WindowsSessionWillEnd"))
												{
													k_JobWindowsSessionWillEnd = k_Job;
													break;
												}

										if (k_JobWindowsSessionWillEnd != null)
										{
											// clear all other jobs that may be still in queue (before windows is terminated)
											mk_PendingJobs.Clear();

											// change job to something that does not send job results back to server
											k_JobWindowsSessionWillEnd.Method = "GarmeVan.Shutdown";
											mk_PendingJobs.Insert(0, k_JobWindowsSessionWillEnd);

											// wait for time of day 3 seconds before windows is terminated
											var dt_Now = DateTime.UtcNow;
											double d_TimeOfDayS = 0;

											string s_TimeUntilShutdown;
											if (k_JobWindowsSessionWillEnd.Params.TryGetValue("TimeOfDayUtcS", out s_TimeUntilShutdown)
												&& double.TryParse(s_TimeUntilShutdown, out d_TimeOfDayS))
											{
												// Turns the announced time of day into seconds
												// remaining. For example, 3600 announced at 3590 now
												// gives 10 s, and the wait becomes (10-3)*1000 =
												// 7000 ms. If the value is missing, there is no
												// wait.
												d_TimeOfDayS -= DateTime.UtcNow.TimeOfDay.TotalSeconds;
											}

											mi_PollInterval = ((int)(d_TimeOfDayS - 3) * 1000);

											// poll service immediately if the time has already come
											if (mi_PollInterval > 0)
												break;
										}
										// remove all running or pending jobs from client queue
										// while SiteRemote.Jobs are listed as running
										else if (mk_CommandQueue.Count != 0)
										{
											int i = 0;
											while (i < mk_CommandQueue.Count)
											{
												k_ClientJobBase k_Cmd = mk_CommandQueue[i++];

												// The service keeps listing jobs that are still
												// running here, so they are dropped to avoid
												// starting them twice.
												for (int j = 0; j < mk_PendingJobs.Count; ++j)
													if (mk_PendingJobs[j].Id == k_Cmd.JobId)
													{
														mk_PendingJobs.RemoveAt(j);
														break;
													}
											}
										}
									}

								if (mk_PendingJobs.Count == 0)
								{
									mb_ResetAfterConfigJob = false;
									mi_PollInterval = mi_ServisePollInterval;
									break;
								}

								mi_PollInterval = 1;
								bool checkNext = false;

								k_ClientJobBase k_CmdJob = null;
								Dictionary<string, string> k_Args = null;
								while (mk_PendingJobs.Count != 0 && !checkNext)
								{
									k_Job k_Job = mk_PendingJobs[0];

									// Only GarmeVan.* methods become jobs; any other method is
									// discarded without a result, and the loop moves on to the
									// next one.
									if (k_Job.Method.StartsWith("GarmeVan."))
									{
										string s_Method = k_Job.Method.Substring("GarmeVan.".Length);
										if (string.Compare(s_Method, "Script", true) == 0)
										{
											k_CmdJob = new k_ScriptJob();
											k_CmdJob.SetAbortHandle(mk_StoppingEvent);
										}
										else if (string.Compare(s_Method, "SetConfig") == 0)
										{
											k_CmdJob = new k_ChangeConfigJob();
										}
										else
										{
											k_CmdJob = new k_GarmeVanJob(s_Method);
										}

										k_CmdJob.SetJobCompleteCallback(this);
										k_CmdJob.JobId = k_Job.Id;
										k_CmdJob.Pending = true;
										k_Args = k_Job.Params;
										if (k_Args == null)
											k_Args = new Dictionary<string, string>();
										checkNext = true;
									}

									mk_PendingJobs.RemoveAt(0);
								}

								if (k_CmdJob != null)
								{
									// The job is queued before Execute so that a synchronous
									// completion finds it in the queue.
									mk_CommandQueue.Add(k_CmdJob);

									// Start job execution:
									// may or may not return before execution of job finished!
									try
									{
										k_CmdJob.Execute(k_Args, mk_GarmeVan);
									}
									catch (Exception e)
									{
										k_CmdJob.SetResult((int)k_ClientJobBase.e_Errors.eCommandFailed, unchecked((int)0x8000FFFFL),
											"Exception: " + e.Message + " Stack " + e.StackTrace);
										// pretend job has signaled that it is complete
										OnJobComplete(k_CmdJob);
									}
								}
								else
									mi_PollInterval = mi_ServisePollInterval;
							}
						}
						break;

					case 0:  // abort event
						// The variable is named b_Quit but means "keep running"; false ends the
						// loop.
						b_Quit = false;
						break;

					case 1: // job event signaled
						// The event is an AutoResetEvent and is already reset by the wait; the
						// Reset here does nothing extra.
						mk_JobCompleteEvent.Reset();
						ResponseComplete(false);
						break;
				}
			}
			while (b_Quit);

			foreach (var k_Cmd in mk_CommandQueue)
				k_Cmd.Abort();

			// Gives the aborted jobs a moment to finish before their results are flushed as
			// aborted.
			Thread.Sleep(200);

			ResponseComplete(true);

			mk_CommandQueue.Clear();
		}
	}
}
