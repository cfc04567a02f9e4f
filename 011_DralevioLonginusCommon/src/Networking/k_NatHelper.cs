/*
 * Keeps a set of port mappings applied on every NAT device that Mono.Nat discovery reports. The
 * constructor starts discovery and schedules a check every five minutes. Mappings and found
 * devices live in two lists guarded by one lock. Each check, and each newly found device, pushes
 * every mapping to every device through RefreshMapping. Devices whose refreshes keep failing are
 * dropped. AddMapping blocks until fifteen seconds after construction, so discovery has time to
 * report devices first. Dispose stops the check, then deletes every mapping from the devices.
 */
namespace Dralevio.Longinus.Common.Networking
{
	using System;
	using NLog;
	using System.Threading;
	using Mono.Nat;
	using System.Net;
	using System.Collections.Generic;
	using System.Linq;
	using Dralevio.Common;

	public class k_NatHelper : INatHelper, IDisposable
	{
		/// <summary>
		/// Delay after construction that AddMapping waits out, via InitWait, before it touches any
		/// device.
		/// </summary>
		private readonly TimeSpan				mr_InitWait			= TimeSpan.FromSeconds(15);
		/// <summary>
		/// Interval between device checks; half of it (150 s) is the remaining-lifetime limit used
		/// in RefreshMapping.
		/// </summary>
		private readonly TimeSpan				mr_CheckTimespan		= TimeSpan.FromMinutes(5);
		/// <summary>
		/// A device is dropped once its RefreshErrors count passes this value, which means after
		/// the third counted failure.
		/// </summary>
		private const int						MI_MAX_REFRESH_ERRORS	= 2;

		private static readonly Logger			Log				= LogManager.GetCurrentClassLogger();

		private Dralevio.Common.IScheduler		mk_Scheduler;
		/// <summary>
		/// True only when the constructor created the scheduler itself, so only then does Dispose
		/// stop it.
		/// </summary>
		private bool						mb_OwnScheduler;
		private ISchedulerEvent				mk_CheckEvent;
		/// <summary>
		/// Guards mk_DeviceInfos and mk_Mappings against concurrent use by discovery callbacks,
		/// scheduler callbacks and public calls.
		/// </summary>
		private object						mk_SyncRoot			= new object();
		private List<k_DeviceInfo>			mk_DeviceInfos			= new List<k_DeviceInfo>();
		private List<Mapping>				mk_Mappings			= new List<Mapping>();
		/// <summary>
		/// The moment InitWait sleeps until: construction time plus mr_InitWait.
		/// </summary>
		private DateTime					mr_InitEndUtc;


		public k_NatHelper() : this((Dralevio.Common.IScheduler)null)
		{
		}

		/// <summary>
		/// A null scheduler makes the helper create and start its own. A scheduler that is passed
		/// in but not running only logs a warning, and no periodic checks then happen.
		/// </summary>
		public k_NatHelper(Dralevio.Common.IScheduler ak_Scheduler)
		{
			if (ak_Scheduler != null)
			{
				this.mb_OwnScheduler = false;
				this.mk_Scheduler = ak_Scheduler;
			}
			else
			{
				this.mb_OwnScheduler = true;
				this.mk_Scheduler = new k_Scheduler();
				this.mk_Scheduler.Start();
			}

			if (!this.mk_Scheduler.IsRunning)
			{
				Log.Warn("NatHelper works with a scheduler, that is not running. Nat settings will not be checked periodically.");
			}

			NatUtility.UnhandledException += new EventHandler<UnhandledExceptionEventArgs>(this.OnNatUtilityUnhandledException);
			NatUtility.DeviceFound += new EventHandler<DeviceEventArgs>(this.OnDeviceFound);
			NatUtility.StartDiscovery();

			// The first check fires one interval after construction and repeats every interval
			// after that.
			this.mk_CheckEvent = this.mk_Scheduler.AddPeriodicEvent(this.CheckDevicesCallback, null, DateTime.UtcNow.Add(this.mr_CheckTimespan), this.mr_CheckTimespan, true, 1);

			this.mr_InitEndUtc = DateTime.UtcNow.Add(this.mr_InitWait);
			Log.Debug("NatHelper started.");
		}


		/// <summary>
		/// Only mappings with Lifetime 0 are accepted. The mapping is stored even if pushing it to
		/// a device throws, so later checks retry it. Device iteration stops at the first throwing
		/// device, and the method then returns false.
		/// </summary>
		public bool AddMapping(Mapping ak_Mapping)
		{
			if (ak_Mapping.Lifetime != 0)
			{
				throw new ArgumentException("Mappings with a lifetime not equal to 0 are not supported at the moment.");
			}

			this.InitWait();
			var lb_Worked		= true;
			lock(this.mk_SyncRoot)
			{
				this.mk_Mappings.Add(ak_Mapping);

				// Add mapping to existing devices
				try
				{
					foreach (var lk_DeviceInfo in this.mk_DeviceInfos)
					{
						this.RefreshMapping(lk_DeviceInfo, ak_Mapping);
					}
				}
				catch
				{
					lb_Worked = false;
				}
			}

			return lb_Worked;
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the internal list through it.
		/// </summary>
		public IEnumerable<Mapping> Mappings { get { return new List<Mapping>(this.mk_Mappings); } }

		/// <summary>
		/// Drops every stored mapping with this private port and deletes each one from every known
		/// device. Device errors are only logged. Returns true if at least one stored mapping
		/// matched.
		/// </summary>
		public bool RemoveMapping(int ai_PrivatePort)
		{
			IEnumerable<Mapping> lk_Mappings;
			lock(this.mk_SyncRoot)
			{
				// The matches are copied into a new list first because mk_Mappings is modified in
				// the loop that follows.
				lk_Mappings = new List<Mapping>(this.mk_Mappings.Where(lk_Mapping => lk_Mapping.PrivatePort == ai_PrivatePort));
				foreach (var lk_Mapping in lk_Mappings)
				{
					this.mk_Mappings.Remove(lk_Mapping);
				}

				// Remove mapping from existing devices
				foreach (var lk_DeviceInfo in this.mk_DeviceInfos)
				{
					foreach (var lk_Mapping in lk_Mappings)
					{
						try
						{
							lk_DeviceInfo.Device.DeletePortMap(lk_Mapping);
							Log.Trace("Removed mapping '" + lk_Mapping + "' from '" + lk_DeviceInfo + "'");
						}
						catch(Exception lk_Exception)
						{
							Log.TraceException("Exception removing mapping '" + lk_Mapping + "' from '" + lk_DeviceInfo + "'", lk_Exception);
						}
					}
				}
			}

			return lk_Mappings != null && lk_Mappings.Any();
		}

		/// <summary>
		/// Pushes every mapping to every device. Each mapping that throws adds the device to the
		/// error list once, so a device failing on two mappings in one pass is counted twice.
		/// </summary>
		private void CheckDevices()
		{
			lock(this.mk_SyncRoot)
			{
				List<k_DeviceInfo> lk_ErrorDevices = new List<k_DeviceInfo>();
				foreach (var lk_DeviceInfo in this.mk_DeviceInfos)
				{
					foreach (var lk_Mapping in this.mk_Mappings)
					{
						try
						{
							this.RefreshMapping(lk_DeviceInfo, lk_Mapping);
							// A success clears the device's count of failed refreshes.
							lk_DeviceInfo.RefreshErrors = 0;
						}
						catch (MappingException lk_MappingException)
						{
							Log.DebugException(string.Concat("Mapping exception while refreshing mapping '", lk_Mapping, "': ", lk_MappingException.Message, "\n", lk_MappingException.ErrorText), lk_MappingException);
							lk_ErrorDevices.Add(lk_DeviceInfo);
						}
						catch(Exception lk_Exception)
						{
							Log.DebugException("Exception while refreshing mapping '" + lk_Mapping + "': " + lk_Exception.Message, lk_Exception);
							lk_ErrorDevices.Add(lk_DeviceInfo);
						}
					}
				}

				this.CheckErroneousDevices(lk_ErrorDevices);
			}
		}

		private void CheckDevicesCallback(object ak_State)
		{
			this.CheckDevices();
		}

		/// <summary>
		/// Runs inside CheckDevices' lock. Re-taking mk_SyncRoot here works because Monitor locks
		/// are reentrant for the same thread.
		/// </summary>
		private void CheckErroneousDevices(List<k_DeviceInfo> lk_ErrorDevices)
		{
			lk_ErrorDevices.ForEach(lk_DeviceInfo =>
			{
				lk_DeviceInfo.RefreshErrors++;
				if (lk_DeviceInfo.RefreshErrors > k_NatHelper.MI_MAX_REFRESH_ERRORS)
				{
					lock (this.mk_SyncRoot)
					{
						this.mk_DeviceInfos.Remove(lk_DeviceInfo);
					}
					Log.Debug("Removed unresponsive device " + lk_DeviceInfo.Device);
				}
			});
		}

		/// <summary>
		/// Example: called 4 s after construction, it sleeps 11 s. At or after 15 s it returns at
		/// once.
		/// </summary>
		private void InitWait()
		{
			TimeSpan lr_Wait = this.mr_InitEndUtc.Subtract(DateTime.UtcNow);
			if (lr_Wait > TimeSpan.FromTicks(0))
			{
				Thread.Sleep(lr_Wait);
			}
		}

		/// <summary>
		/// Only a device not already in the list, compared by reference, is stored and triggers a
		/// full check. Failing to read its external IP is ignored, and the IP is then logged as
		/// unknown.
		/// </summary>
		private void OnDeviceFound(object ak_Sender, DeviceEventArgs ak_DeviceEventArgs)
		{
			var lk_Device		= ak_DeviceEventArgs.Device;
			var lb_ForceCheck	= false;
			lock(this.mk_SyncRoot)
			{
				// Store device info
				if (!this.mk_DeviceInfos.Any(ak_DeviceInstance => ak_DeviceInstance.Device == lk_Device))
				{
					lb_ForceCheck = true;
					var lk_DeviceInfo = new k_DeviceInfo{ Device = lk_Device };
					try
					{
						lk_DeviceInfo.ExternalIp = ak_DeviceEventArgs.Device.GetExternalIP();
					}
					catch
					{
					}
					this.mk_DeviceInfos.Add(lk_DeviceInfo);
					Log.Debug("Found previously unknown nat device '" + lk_Device + "' with external ip '" + (lk_DeviceInfo.ExternalIp == null ? "<unknown>" : lk_DeviceInfo.ExternalIp.ToString()) + "'.");
				}
				else
				{
					Log.Trace("Found previously known device '" + lk_Device + "' with external ip '" + ak_DeviceEventArgs.Device.GetExternalIP() + "'.");
				}
			}

			if (lb_ForceCheck)
			{
				// Called outside the lock block; CheckDevices takes the lock itself and applies
				// all mappings, including to the new device.
				this.CheckDevices();
			}
		}

		private void OnNatUtilityUnhandledException(object ak_Sender, UnhandledExceptionEventArgs ak_Args)
		{
			var lk_Exception = ak_Args.ExceptionObject as Exception;
			Log.WarnException("Unhandled exception occured in NatUtility: " + (lk_Exception == null ? "<no exception object>" : lk_Exception.Message), lk_Exception);
		}

		/// <summary>
		/// Asks the device for its mapping on the same protocol and public port. Then it either
		/// returns early or calls CreatePortMap, which adds or renews the mapping.
		/// </summary>
		private void RefreshMapping(k_DeviceInfo lk_DeviceInfo, Mapping lk_Mapping)
		{
			var lk_CurrentDeviceMapping	= lk_DeviceInfo.Device.GetSpecificMapping(lk_Mapping.Protocol, lk_Mapping.PublicPort);
			if (lk_CurrentDeviceMapping != null && lk_CurrentDeviceMapping.Protocol == lk_Mapping.Protocol && lk_CurrentDeviceMapping.PrivatePort == lk_Mapping.PrivatePort && lk_CurrentDeviceMapping.PublicPort != lk_Mapping.PublicPort)
			{
				// If the check above passes, a permanent mapping (Lifetime 0) or one with more
				// than 150 s left is kept. Example: 200 s left skips the refresh, while 100 s left
				// recreates it.
				if (lk_CurrentDeviceMapping.Lifetime == 0 || lk_CurrentDeviceMapping.Lifetime > this.mr_CheckTimespan.TotalSeconds / 2)
				{
					Log.Trace("No need to refresh mapping '" + lk_CurrentDeviceMapping + "' on device '" + lk_DeviceInfo.Device + "'.");
					return;
				}
			}

			// Mapping will either be added or refreshed
			lk_DeviceInfo.Device.CreatePortMap(lk_Mapping);

			if (lk_CurrentDeviceMapping != null && (lk_CurrentDeviceMapping.Protocol != lk_Mapping.Protocol && lk_CurrentDeviceMapping.PrivatePort != lk_Mapping.PrivatePort && lk_CurrentDeviceMapping.PublicPort != lk_Mapping.PublicPort))
			{
				Log.Trace("Refreshed or changed mapping '" + lk_CurrentDeviceMapping + "' on device '" + lk_DeviceInfo.Device + "'.");
				return;
			}

			Log.Debug("Added mapping '" + lk_Mapping + "' to device '" + lk_DeviceInfo.Device + "'.");
		}


		#region IDisposable Members

		/// <summary>
		/// The periodic event is removed before the mappings are deleted, so no scheduled check
		/// re-adds them.
		/// </summary>
		public void Dispose()
		{
			if (this.mk_Scheduler != null && this.mk_CheckEvent != null)
			{
				this.mk_Scheduler.RemoveEvent(this.mk_CheckEvent);
				this.mk_CheckEvent = null;
			}
			if (this.mb_OwnScheduler && this.mk_Scheduler != null)
			{
				this.mk_Scheduler.Stop();
			}
			this.mk_Scheduler = null;

			// RemoveMapping edits mk_Mappings, so a snapshot is iterated instead. Each mapping's
			// private port is removed, which also deletes it from the devices.
			var lk_RemoveMappings = new List<Mapping>(this.mk_Mappings.Count);

			lock(this.mk_SyncRoot)
			{
				lk_RemoveMappings.AddRange(this.mk_Mappings);
			}

			foreach (var lk_Mapping in lk_RemoveMappings)
			{
				this.RemoveMapping(lk_Mapping.PrivatePort);
			}

			Log.Debug("NatHelper disposed.");
		}

		#endregion

		/// <summary>
		/// Per-device record. RefreshErrors counts failed refreshes since the last success.
		/// </summary>
		private class k_DeviceInfo
		{
			#region Properties

			public INatDevice	Device				{ get; set; }
			public IPAddress	ExternalIp			{ get; set; }
			public int			RefreshErrors		{ get; set; }

			#endregion
		}
	}
}
