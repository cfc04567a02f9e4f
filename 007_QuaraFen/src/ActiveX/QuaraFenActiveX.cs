/*
 * Hosts the player as a Windows Forms user control exposed to COM. On load it shows an idle image
 * and picks a free local port. It then registers the player executable with a watchdog service
 * over a named pipe and opens a message client to that port. Once connected, it wraps the client
 * in an RPC host and registers itself as the remote control implementation, so the player can call
 * back its notification methods while COM callers' commands go out through a proxy. The host,
 * client and watchdog client are shared state guarded by syncRoot. Broadcast and campaign state is
 * cached so that late subscribers and disconnects produce matching notifications.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Windows.Forms;
using JsonRPC;
using Dralevio.Common;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Watchdog;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Services.SiteRemoteClient;
using QuaraFen.Player.Services;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using System.ComponentModel;

namespace QuaraFen.ActiveX
{
    public delegate void LogEventHandler(string message);

    /// <summary>
    /// The control raises this with a campaign id, including the cached id when a subscriber is
    /// added during playback.
    /// </summary>
    public delegate void CampaignEventHandler(int priority);
    public delegate void BroadcastEventHandler();

    [ComImport]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    // See "Objects Safe for Scripting" at http://msdn.microsoft.com/library/default.asp?url=/workshop/components/active/safety.asp
    public interface IObjectSafety
    {
        // Somewhat confusingly, the supported and enabled options are reversed: The following methods actually take
        // ObjectSafetyOptions, rather than out parameters as they may appear to at first glance.  All of the 
        // options we are interested in have the same value for SUPPORTED as ENABLED, so this works out.
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid iid,
            [MarshalAs(UnmanagedType.U4)]
			ref int pdwSupportedOptions,
            [MarshalAs(UnmanagedType.U4)]
			ref int pdwEnabledOptions);

        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid iid,
            [MarshalAs(UnmanagedType.U4)]
			int dwOptionSetMask,
            [MarshalAs(UnmanagedType.U4)]
			int dwEnabledOptions);
    }

    [ComVisible(false)]
    public delegate void QuaraFenStateEventHandler();

    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("719D9061-22DA-4D25-9BB9-116404372496")]
    [ComSourceInterfaces(typeof (IQuaraFenEvents))]
    public class QuaraFenActiveX : UserControl, IQuaraFenRemoteControl, IObjectSafety
    {
        #region Object Safety
        private enum ObjectSafetyOptions
        {
            INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
            INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
            INTERFACE_USES_DISPEX = 0x00000004,
			INTERFACE_USES_SECURITY_MANAGER = 0x00000008
        };

        // The default safety options are not very safe.
        private ObjectSafetyOptions m_options = (ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA);
      
        #region IObjectSafety Members

        /// <summary>
        /// Reports the same fixed option set as both supported and enabled, whichever interface id
        /// is asked about.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid iid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
 				pdwSupportedOptions = (int) m_options;
				pdwEnabledOptions = (int) m_options;
				return 0;
        }

        public int SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Well, FireFox didn't call GetInterfaceSafetyOptions,
            // and IE called it first, so, no need to check
            return 0;
        }

        #endregion

        #endregion

		#region membervariables

        /// <summary>
        /// WndProc treats 0x0200 to 0x020D as the mouse range and 0x0100 to 0x0108 as the keyboard
        /// range; WM_MOUSEMOVE shares the first mouse value, and WM_MOUSELEAVE lies outside the
        /// range.
        /// </summary>
        private const Int32 WM_MOUSEFIRST = 0x0200;
		private const Int32 WM_MOUSEMOVE = 0x0200;
        private const Int32 WM_MOUSELEAVE = 0x02A3;
		private const Int32 WM_MOUSELAST = 0x020D;
		private const Int32 WM_KEYFIRST = 0x0100;
		private const Int32 WM_KEYLAST = 0x0108;

		private IContainer components;
		private bool isDisposed;
	    /// <summary>
	    /// Created on each successful connection; while it is null, every remote control call
	    /// behaves as if no player were connected.
	    /// </summary>
	    private RPCHost host;
		private MessageClient messageClient;
		private Process quaraFenProcess;
		/// <summary>
		/// Chosen in StartQuaraFen; stays 0 when no port in the probed range could be bound.
		/// </summary>
		private int remoteConnectionPort;
		private PictureBox pictureBox;

		/// <summary>
		/// Cached player state, refreshed on connect and by the player's callbacks; a campaign id
		/// of 0 means nothing is playing.
		/// </summary>
		private bool hasBroadcastLoaded;
		private int currentlyPlayingCampaignId;

		private QuaraFenPlayerConfigurationData quaraFenPlayerConfigurationData;

		private string watchdogConfigurationName;
		/// <summary>
		/// Also decides reconnection: messageClient_OnDisconnected reconnects only while this is
		/// non-null, and Dispose clears it.
		/// </summary>
		private k_ServiceClientBase<IWatchdogService> clientServiceWatchdog;
        /// <summary>
        /// Starts true, so the first mouse move over the control hides the cursor.
        /// </summary>
        private bool isMouseOutside = true;
        /// <summary>
        /// Keeps a repeated Load event from starting a second player.
        /// </summary>
        private bool isLoaded;

		public bool UseIdleImageAsLoadScreen { get; set; }
		public bool UseOfflineBroadcasts { get; set; }

		#endregion

		#region events

		public event CampaignEventHandler OnCampaignEnd;
        private event CampaignEventHandler onCampaignStart;
		/// <summary>
		/// Adding a handler while a campaign is playing immediately invokes the whole delegate
		/// chain with the cached id, so earlier subscribers are called again as well.
		/// </summary>
		public event CampaignEventHandler OnCampaignStart
		{
			add
			{
				this.onCampaignStart += value;
				if (this.currentlyPlayingCampaignId != 0)
                    onCampaignStart(this.currentlyPlayingCampaignId);
			}
            remove { onCampaignStart -= value; }
		}

        private event BroadcastEventHandler onBroadcastLoaded;
		/// <summary>
		/// Same replay as OnCampaignStart: a handler added after a broadcast loaded fires at once,
		/// together with every handler already attached.
		/// </summary>
		public event BroadcastEventHandler OnBroadcastLoaded
		{
			add
			{
                onBroadcastLoaded += value;
				if (this.hasBroadcastLoaded)
                    onBroadcastLoaded();
			}
		    remove { onBroadcastLoaded -= value; }
		}

		public event BroadcastEventHandler OnBroadcastUnloaded;

		#endregion

		#region constructor

		public QuaraFenActiveX()
		{
            UseIdleImageAsLoadScreen = true;
            UseOfflineBroadcasts = false;

			var playerDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            var playerConfigurationFile = Path.Combine(playerDataDir, @"Dralevio\QuaraFen\QuaraFen.config");
			// A null result from Load falls back to a default configuration object.
			quaraFenPlayerConfigurationData = QuaraFenPlayerConfigurationData.Load(playerConfigurationFile) ?? new QuaraFenPlayerConfigurationData();

			InitializeComponent();

			Load += QuaraFenActiveX_Load;

            // The log is appended to in the temp directory; if opening fails, logFile stays null
            // and log silently drops every message.
            try
            {
                // initialize logfile
                logFile = File.Open(Path.GetTempPath().TrimEnd('\\') + @"\scactivex.log", FileMode.Append, FileAccess.Write);
            }
            catch (Exception)
            {
            }
		}

		private void StartQuaraFen()
		{
            // The probe range sits just past the configured range and has the same size, e.g.
            // first 9000 and last 9010 give ports 9011 through 9021.
            int startCheckingPort = quaraFenPlayerConfigurationData.RemoteControlLastPort + 1;
            int stopCheckingPort = startCheckingPort + quaraFenPlayerConfigurationData.RemoteControlLastPort - quaraFenPlayerConfigurationData.RemoteControlFirstPort;
            remoteConnectionPort = DetectFreeQuaraFenPort(startCheckingPort, stopCheckingPort);

            // Without a free port, no watchdog configuration or client connection is created.
            if(remoteConnectionPort == 0)
                return;

            string remoteConnectionId = Guid.NewGuid().ToString();
            var currentAssemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		    var playerPath = Path.Combine(currentAssemblyDirectory, "QuaraFen.exe");
            // The picture box's window handle is passed as a plain integer next to a fresh
            // connection id and the chosen port.
            var executableArguments = String.Format("/id:{0} /port:{1} /activeXHandle:{2}", remoteConnectionId, remoteConnectionPort, pictureBox.Handle.ToInt32());

		      if (UseOfflineBroadcasts)
		      {
		        executableArguments += " /useOfflineBroadcasts";
		      }

		    log("QuaraFen path: " + playerPath);

            this.clientServiceWatchdog = new k_ServiceClientBase<IWatchdogService>(new EndpointAddress("net.pipe://localhost/SrcService/Watchdog"));
            // Combining port, handle and id makes the configuration name distinct per control
            // instance, and Dispose removes it under this same name.
            this.watchdogConfigurationName = string.Format("QuaraFenActiveX_{0}_{1}_{2}", remoteConnectionPort, pictureBox.Handle.ToInt32(), remoteConnectionId);
            try
            {
                var configuration = new SimpleWatchdogConfiguration(playerPath, executableArguments);
                // Allows the player 30 seconds (30000 ms) to start.
                configuration.StartupTimeInMs = 30000;
                log("creating new wd config: " + configuration.CommandLine + ", " + configuration.ExecutablePath + ", " + configuration.MemoryWorkingSetMaxRestartLimit + ", " + configuration.TimeoutInSeconds + ", " + configuration.WorkingDirectory + "\n");
                this.clientServiceWatchdog.Face.AddSimpleConfiguration(this.watchdogConfigurationName, configuration);
                log("clientServiceWatchdog is running: " + this.clientServiceWatchdog.Face.IsRunning() + "\n");
            }
            catch (Exception ex)
            {
                // A watchdog failure is only logged; the client connection below is still
                // attempted.
                log("error when adding config to watch dog: " + ex.Message);
            }

			CreateClientConnection();
		}

        /// <summary>
        /// Probes each port from minPort to maxPort inclusive by opening a temporary server and
        /// disposing it at once, then returns the first port that opened; it returns 0 if all fail
        /// or minPort exceeds maxPort.
        /// </summary>
        private int DetectFreeQuaraFenPort(int minPort, int maxPort)
        {
            for (var port = minPort; port <= maxPort; port++)
            {
                try
                {
                    using (var tmpMessageServer = new MessageServer(port))
                    {
                    }
                }
                catch
                {
                    continue;
                }

                return port;
            }

            return 0;
        }

        /// <summary>
        /// Guards host, messageClient and clientServiceWatchdog, which are touched from connection
        /// callbacks as well as from COM calls.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Handlers are detached before the old client is disposed, so its events cannot reach this
        /// control after it has been replaced.
        /// </summary>
        private void CreateClientConnection()
        {
            lock (this.syncRoot)
            {
                if (messageClient != null)
                {
                    messageClient.OnConnectingFailed -= messageClient_OnConnectingFailed;
                    messageClient.OnConnected -= messageClient_OnConnected;
                    messageClient.OnDisconnected -= messageClient_OnDisconnected;
                    messageClient.Dispose();
                }

			      messageClient = new MessageClient("localhost", remoteConnectionPort);
                messageClient.OnConnectingFailed += messageClient_OnConnectingFailed;
                messageClient.OnConnected += messageClient_OnConnected;
                messageClient.OnDisconnected += messageClient_OnDisconnected;
            }
        }

        /// <summary>
        /// Raises end and unloaded for any cached state, so subscribers see the player stop when
        /// the link drops; it then reconnects unless Dispose has run.
        /// </summary>
        private void messageClient_OnDisconnected(object sender, bool disconnectedByError)
        {
			lock(this.syncRoot)
		    {
				if (currentlyPlayingCampaignId != 0)
					CampaignEnd(currentlyPlayingCampaignId);

				if(hasBroadcastLoaded)
					BroadcastUnloaded();
				
				if(this.clientServiceWatchdog == null)
					return;

				CreateClientConnection();
			}
        }


        private void messageClient_OnConnected(object sender)
        {
			lock(this.syncRoot)
			{
				// Registering this control on the host is what lets the player call CampaignStart,
				// BroadcastLoaded and the other notification members.
				host = new RPCHost(messageClient);
				host.RegisterInterface<IQuaraFenRemoteControl>(this, true);
			}

			// These queries run outside the lock because each getter takes syncRoot itself and
			// also stores the result in the cached field.
			hasBroadcastLoaded = GetHasBroadcastLoaded();
			currentlyPlayingCampaignId = GetCurrentlyPlayingCampaignId();

			if (hasBroadcastLoaded)
				BroadcastLoaded();

			if (currentlyPlayingCampaignId != 0)
				CampaignStart(currentlyPlayingCampaignId);
        }

        /// <summary>
        /// Retries by building a new client; there is no delay or retry limit here.
        /// </summary>
        private void messageClient_OnConnectingFailed(object sender)
        {
            CreateClientConnection();
        }

		#region Temporary data

        public FileStream logFile { get; set; }

		/// <summary>
		/// Prefixes the process id and local time; any failure, including a null logFile, is
		/// swallowed.
		/// </summary>
		private void log(string message)
		{
			try
			{
			    byte[] content = Encoding.UTF8.GetBytes(Process.GetCurrentProcess().Id + " " + DateTime.Now + ": " + message + "\n");
                logFile.Write(content, 0, content.Length);
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#endregion

		#region event handlers

		#region freeing resources

		protected override void Dispose(bool disposing)
		{
			// A second Dispose call returns at once.
			if (isDisposed) return;
			isDisposed = true;
		    if (logFile != null)
		        logFile.Close();

			lock(this.syncRoot)
			{
				if (this.clientServiceWatchdog != null)
				{
                    try
                    {
                        // Removal errors are ignored so that cleanup continues.
                        this.clientServiceWatchdog.Face.RemoveConfiguration(this.watchdogConfigurationName);
                    }
                    catch
                    {
                    }
			        this.clientServiceWatchdog.Dispose();
				    // Clearing this before disposing the client makes any disconnect callback
				    // return without reconnecting; CampaignEnd and BroadcastUnloaded also do
				    // nothing because isDisposed is already set.
				    this.clientServiceWatchdog = null;
				}

				if (messageClient != null)
				{
					messageClient.OnConnectingFailed -= messageClient_OnConnectingFailed;
					messageClient.OnConnected -= messageClient_OnConnected;
					messageClient.OnDisconnected -= messageClient_OnDisconnected;
					messageClient.Dispose();
				}
				messageClient = null;

				quaraFenProcess = null;
			}

			// Restores the cursor in case WndProc hid it and no mouse-leave message arrived.
			MouseCursorHelper.Show();

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region visual

		private void QuaraFenActiveX_Load(object sender, EventArgs e)
		{
            if (isLoaded)
                return;

            isLoaded = true;

		    if (this.UseIdleImageAsLoadScreen)
			{
				var environmentDescription = new k_EnvironmentDescription();
 				// The configured idle image path is expanded first, and a missing file simply
 				// leaves the picture box empty.
 				var imagePath = environmentDescription.ExpandPath(this.quaraFenPlayerConfigurationData.IdleImagePath);
				if (File.Exists(imagePath))
				{
					pictureBox.ImageLocation = imagePath;
				}
		    }

		    this.StartQuaraFen();   
		}

        /// <summary>
        /// Hides the cursor on the first mouse move after the pointer has been outside and shows it
        /// again on mouse leave; isMouseOutside keeps each call to one per transition.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSELEAVE && !this.isMouseOutside)
            {
                MouseCursorHelper.Show();
                this.isMouseOutside = true;
            }
            else if (m.Msg == WM_MOUSEFIRST && this.isMouseOutside)
            {
                MouseCursorHelper.Hide();
                this.isMouseOutside = false;
            }

			// Mouse and keyboard messages are posted to the parent window; only a mouse move is
			// also handled by the base class, while mouse leave lies outside both ranges and is
			// processed normally.
			if ((m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST) ||
			    (m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST))
			{
				var parent = GetParent(this.Handle);
				PostMessage(parent, (uint)m.Msg, m.WParam, m.LParam);
				if (m.Msg == WM_MOUSEMOVE)
					base.WndProc(ref m);
			}
			else
			{
				base.WndProc(ref m);
			}
        }

		/// <summary>
		/// The picture box fills the control and zooms the idle image; because it is disabled,
		/// mouse input goes to this control's WndProc instead.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ActiveXHost
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Name = "ActiveXHost";
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.pictureBox.Enabled = false;
			this.pictureBox.Dock = DockStyle.Fill;
			this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.Controls.Add(this.pictureBox);
			this.ResumeLayout(false);
		}

		#endregion

		#endregion

        #region IQuaraFenRemoteControl methods

		/// <summary>
		/// These forwarding methods return a default (false, null, an empty list or 0) after
		/// disposal or before a connection exists; otherwise they call the same member on the
		/// player through a proxy while holding syncRoot.
		/// </summary>
		public bool GetAutoSchedule()
		{
	        if (this.isDisposed)
	            return false;

	        lock (this.syncRoot)
	            return (host != null && host.GetProxy<IQuaraFenRemoteControl>().GetAutoSchedule());
	    }

		public void SetAutoSchedule(bool state)
		{
	        if (this.isDisposed)
	            return;

	        lock (this.syncRoot)
	        {
	            if (host != null)
	                host.GetProxy<IQuaraFenRemoteControl>().SetAutoSchedule(state);
	        }
	    }

        /// <summary>
        /// Unlike its neighbours, this method does not check isDisposed; it relies only on the host
        /// being null.
        /// </summary>
        public CampaignItem GetCampaignItemById(int id)
        {
            lock(this.syncRoot)
                return host == null ? null : host.GetProxy<IQuaraFenRemoteControl>().GetCampaignItemById(id);
        }

        public CampaignItem GetCampaignItemByPriority(int priority)
        {
            if (this.isDisposed)
                return null;

            lock (this.syncRoot)
                return host == null ? null : host.GetProxy<IQuaraFenRemoteControl>().GetCampaignItemByPriority(priority);
        }

        public ComArrayList GetCampaignItemsByName(string name)
        {
            if (this.isDisposed)
                return new ComArrayList();

            lock (this.syncRoot)
                return host == null ? new ComArrayList() : host.GetProxy<IQuaraFenRemoteControl>().GetCampaignItemsByName(name);
        }

        public ComArrayList GetCampaignItems()
        {
            if (this.isDisposed)
                return new ComArrayList();

            lock (this.syncRoot)
                return host == null ? new ComArrayList() : host.GetProxy<IQuaraFenRemoteControl>().GetCampaignItems();
        }

		public void Stop()
		{
            if (this.isDisposed)
                return;

			lock(this.syncRoot)
			{
				if (host != null)
					host.GetProxy<IQuaraFenRemoteControl>().Stop();
			}
		}

		public void Play(int campaignItemId)
		{
            if (this.isDisposed)
                return;

			lock(this.syncRoot)
			{
				if (host != null)
					host.GetProxy<IQuaraFenRemoteControl>().Play(campaignItemId);
			}
		}

		public void PlayBroadcast()
		{
            if (this.isDisposed)
                return;

			lock(this.syncRoot)
			{
				if (host != null)
					host.GetProxy<IQuaraFenRemoteControl>().PlayBroadcast();
			}
		}

        /// <summary>
        /// Also overwrites the cached flag, so a query made while disconnected resets it to false.
        /// </summary>
        public bool GetHasBroadcastLoaded()
        {
            if (this.isDisposed)
                return false;

			lock(this.syncRoot)
				this.hasBroadcastLoaded = (host == null ? false : host.GetProxy<IQuaraFenRemoteControl>().GetHasBroadcastLoaded());
            
            return this.hasBroadcastLoaded;
        }

        /// <summary>
        /// Also overwrites the cached id, so a query made while disconnected resets it to 0.
        /// </summary>
        public int GetCurrentlyPlayingCampaignId()
        {
            if (this.isDisposed)
                return 0;

			lock(this.syncRoot)
				this.currentlyPlayingCampaignId = (host == null ? 0 : host.GetProxy<IQuaraFenRemoteControl>().GetCurrentlyPlayingCampaignId());

            return this.currentlyPlayingCampaignId;
        }

        #endregion

        #region IQuaraFenRemoteControl methods made available for outgoing calls

		/// <summary>
		/// Called by the player over RPC, or locally when the connection drops; the cache is
		/// cleared before the event is raised.
		/// </summary>
		public void CampaignEnd(int id)
        {
            if (this.isDisposed)
                return;

			this.currentlyPlayingCampaignId = 0;

            if (OnCampaignEnd != null)
                OnCampaignEnd(id);
		}

		/// <summary>
		/// Storing the id lets handlers added later replay the start through the OnCampaignStart
		/// add accessor.
		/// </summary>
		public void CampaignStart(int id)
		{
            if (this.isDisposed)
                return;

			this.currentlyPlayingCampaignId = id;

            if (onCampaignStart != null)
                onCampaignStart(id);
		}

		public void BroadcastLoaded()
        {
            if (this.isDisposed)
                return;

			// Set before raising, so handlers added afterwards get an immediate replay.
			this.hasBroadcastLoaded = true;

            if (onBroadcastLoaded != null)
                onBroadcastLoaded();
		}

		public void BroadcastUnloaded()
        {
            if (this.isDisposed)
                return;

			this.hasBroadcastLoaded = false;

            if (OnBroadcastUnloaded != null)
                OnBroadcastUnloaded();
		}

		#endregion

		/// <summary>
		/// Finds the containing window that WndProc forwards input to.
		/// </summary>
		[DllImport("user32", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr GetParent(IntPtr hWnd);

		/// <summary>
		/// Queues the message and returns without waiting for the parent to process it.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true, EntryPoint = "PostMessage")]
		static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    }
}
