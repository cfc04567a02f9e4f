/*
 * Wraps a MonoTorrent client engine that listens on one endpoint and tracks torrents by their
 * base64 info-hash string. AddTorrent loads torrent bytes, wires library events and registers a
 * TorrentManager; the start, stop, remove, peer and state calls then look that manager up by the
 * string. The manager dictionary is shared under a reader-writer lock. A second dictionary of wait
 * events, locked with Monitor, lets CheckHash block until the state-change callback reports that
 * hashing ended. Library events become TorrentStateChangedEvent snapshots built by
 * GetTorrentState, and Dispose releases the engine and forgets every torrent.
 */
using Dralevio.Common;
using MonoTorrent;
using MonoTorrent.Client;
using MonoTorrent.Common;
using MonoTorrent.Client.Tracker;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Peer = MonoTorrent.Client.Peer;

namespace Dralevio.Longinus.Common.Torrent
{
   public class k_TorrentClient : ITorrentClient, IDisposable
   {
      private static Logger Log = LogManager.GetCurrentClassLogger();

      private ClientEngine mk_ClientEngine;
      private TorrentSettings mk_TorrentSettings;
      /// <summary>
      /// Keyed by the string GetInfoHash64 returns. Additions and removals happen in writer-lock
      /// scopes, and lookups in reader-lock scopes.
      /// </summary>
      private Dictionary<string, TorrentManager> mk_TorrentManagerList = new Dictionary<string, TorrentManager>();
      private ReaderWriterLock mk_TorrentLock = new ReaderWriterLock();
      /// <summary>
      /// Holds one event per info hash while a hash check is pending; access is synchronised by
      /// locking this dictionary object itself.
      /// </summary>
      private Dictionary<string, AutoResetEvent> mk_HashEvents = new Dictionary<string, AutoResetEvent>();

      public k_TorrentClient(int ai_ClientPort)
      {
         EngineSettings ak_EngineSettings = new EngineSettings("", ai_ClientPort);
         // Listens on every local address at the given port, with default torrent settings and NAT
         // traversal off.
         Init(ak_EngineSettings, new IPEndPoint(IPAddress.Any, ai_ClientPort), new TorrentSettings(), false);
      }

      public k_TorrentClient(IPEndPoint ak_EndPoint, bool ab_EnableNATTraversal, bool preferEncryption, bool initialSeedingEnabled)
      {
         // The null check runs before the port is read, which would otherwise fail with a less
         // specific error.
         if (ak_EndPoint == null)
         {
            throw new ArgumentNullException("ak_EndPoint");
         }

         // The encryption preference goes into the engine settings and initial seeding into the
         // torrent settings; the listener binds to the full endpoint, not just its port.
         EngineSettings engineSettings = new EngineSettings("", ak_EndPoint.Port);
         engineSettings.PreferEncryption = preferEncryption;
         TorrentSettings torrentSettings = new TorrentSettings();
         torrentSettings.InitialSeedingEnabled = initialSeedingEnabled;
         this.Init(engineSettings, ak_EndPoint, torrentSettings, ab_EnableNATTraversal);
      }

      public string PeerId
      {
         get
         {
            // Returns an empty string once Dispose has dropped the engine.
            if (mk_ClientEngine==null)
            {
               return string.Empty;
            }

            return mk_ClientEngine.PeerId;
         }
      }

      public delegate void TorrentStateChangedDelegate(object ak_Sender, byte[] ak_InfoHash, k_TorrentPeerState ak_NewState);

      public event TorrentStateChangedDelegate TorrentStateChangedEvent;

      public int AddPeers(string as_InfoHash64, IEnumerable<KeyValuePair<string, Uri>> ak_IdUriPairs)
      {
         // Unknown hashes throw ArgumentOutOfRangeException; null or empty ones fail earlier,
         // inside GetManager.
         TorrentManager manager = GetManager(as_InfoHash64);
         if (manager == null)
         {
            throw new ArgumentOutOfRangeException("as_InfoHash64", "Could not find manager for torrent.");
         }
         // Each key/URI pair becomes a Peer, and the returned count comes from SetPeers.
         int result = manager.SetPeers(from pair in ak_IdUriPairs select new Peer(pair.Key, pair.Value));
         return result;
      }

      public void AddTorrent(byte[] ak_TorrentBytes, string as_SavePath)
      {
         Log.Debug("AddTorrent - Enter");

         try
         {
            // Relative save paths are rejected before any torrent parsing.
            if (!Path.IsPathRooted(as_SavePath))
            {
                throw new ArgumentException("SavePath must not be relative.", "as_SavePath");
            }
            MonoTorrent.Common.Torrent torrentObj = MonoTorrent.Common.Torrent.Load(ak_TorrentBytes);            
            string info64 = torrentObj.GetInfoHash64();
            
            Log.Debug("AddTorrent - Creating torrent manager '{0}'", info64);
            // Every manager shares the settings object chosen in Init.
            TorrentManager torrentManager = new TorrentManager(torrentObj, as_SavePath,    mk_TorrentSettings, "");
            torrentManager.PeerDisconnected += OnPeerDisconnected;
            torrentManager.PeersFound += OnPeersFound;
            torrentManager.PieceHashed += OnPieceHashed;
            torrentManager.TorrentStateChanged += OnTorrentStateChanged;

            Log.Debug("AddTorrent - init tracker information '{0}'", info64);
            // Announce logging is attached to each tracker in every tier.
            foreach (TrackerTier trackerTier in torrentManager.TrackerManager.TrackerTiers)
            {
               foreach (Tracker tracker in trackerTier.GetTrackers())
               {
                  tracker.AnnounceComplete += OnAnnounceComplete;
               }
            }

            Log.Debug("AddTorrent - registering manager '{0}'", info64);
            // The duplicate check and the registration sit in one writer-lock scope, so a second
            // add of the same hash fails rather than registering twice.
            using (r_WriterLock lk_Writer = new r_WriterLock(mk_TorrentLock))
            {
               if (GetManager(info64) != null)
               {
                  throw new Exception("Cannot add the torrent. A torrent with the same hash already exists.");
               }
               
               mk_ClientEngine.Register(torrentManager);
               mk_TorrentManagerList.Add(info64, torrentManager);

               Log.Debug("AddTorrent - registered manager '{0}'", info64);
            }

            // Built only for the log line; tiers holding trackers a and b give "a b ".
            string s_Trackers="";
            foreach(RawTrackerTier trackerTier in torrentObj.AnnounceUrls)
            {
               foreach(string trackerAddress in trackerTier)
               {
                  s_Trackers+=trackerAddress+" ";
               }
            }
            Log.Debug("AddTorrent - Added torrent '{0}' ({2}) with tracker(s) '{1}' to TorrentClient.", torrentObj.Name, s_Trackers, torrentObj.InfoHash);
         }
         catch (Exception lk_Exception)
         {
            // The exception is logged, then rethrown to the caller.
            Log.ErrorException("Exception adding a torrent to the torrent engine: " + lk_Exception.Message, lk_Exception);
            throw lk_Exception;
         }
      }

      /// <summary>
      /// Blocks until the torrent leaves the Hashing state. It returns at once, without hashing,
      /// when any torrent file is missing, or, with directory integrity on, when the save folder
      /// holds a file not in the torrent. The wait also returns once the timeout has elapsed.
      /// </summary>
      public void CheckHash(string as_InfoHash64, bool ab_CheckDirectoryIntegrity, TimeSpan ar_Timeout)
      {
         TorrentManager loc_Manager = GetManager(as_InfoHash64);

         if (loc_Manager == null)
         {
            throw new ArgumentOutOfRangeException("as_InfoHash64", "Unknown torrent.");
         }

         // Every torrent file must exist under SavePath; a single missing file skips both the hash
         // check and the wait.
         if (loc_Manager.Torrent.Files.Any(torrentFile => !File.Exists(Path.Combine(loc_Manager.SavePath, torrentFile.Path))))
         {
            return;
         }

         // Works out the prefix length to strip, including one separator. A SavePath of 7
         // characters without a trailing separator gives 8, so the full path of a.bin inside it
         // becomes a.bin.
         int loc_Length = loc_Manager.SavePath.Length;
         if (!loc_Manager.SavePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
         {
            loc_Length++;
         }

         if (ab_CheckDirectoryIntegrity)
         {
            // Only files directly in SavePath are listed; each is compared with the torrent's file
            // paths through EqualsCI.
            IEnumerable<string> loc_Existing = Directory.GetFiles(loc_Manager.SavePath).Select(filePath => filePath.Substring(loc_Length));

            if (loc_Existing.Any(relFilePath => 
                !loc_Manager.Torrent.Files.Any(torrentFile => torrentFile.Path.EqualsCI(relFilePath))))
            {
               return;
            }
         }

         bool loc_Lock = false;
         AutoResetEvent loc_HashEvent;
         try
         {
            // The ref flag records whether the lock was taken, so the finally block exits only
            // when it was.
            Monitor.Enter(mk_HashEvents, ref loc_Lock);
            // Only the first caller for a hash creates the event and starts hashing; concurrent
            // callers reuse the event and just wait.
            if (!mk_HashEvents.TryGetValue(as_InfoHash64, out loc_HashEvent))
            {
               loc_HashEvent = new AutoResetEvent(false);
               mk_HashEvents.Add(as_InfoHash64, loc_HashEvent);
               try
               {
                  // Passing false hashes the torrent without starting it afterwards.
                  loc_Manager.HashCheck(false);
               }
               catch
               {
                  // A failed start drops the entry so a later call can try again; the exception
                  // still reaches the caller.
                  mk_HashEvents.Remove(as_InfoHash64);
                  throw;
               }
            }
         }
         finally
         {
            if (loc_Lock)
            {
               Monitor.Exit(mk_HashEvents);
            }
         }

         // An AutoResetEvent wakes one waiter per Set, so each woken caller sets it again for the
         // next one. The entry is removed once signalled, so a later call starts a new check.
         if (WaitHandle.WaitAny(new WaitHandle[] {loc_HashEvent}, ar_Timeout) != WaitHandle.WaitTimeout)
         {
            lock (mk_HashEvents)
            {
               AutoResetEvent loc_Current;
               // The entry is removed only if it is still this call's event, so a newer check's
               // event is not dropped. On timeout the entry stays and the event is not set again,
               // so a later call joins the same pending check.
               if (mk_HashEvents.TryGetValue(as_InfoHash64, out loc_Current) && loc_Current == loc_HashEvent)
               {
                  mk_HashEvents.Remove(as_InfoHash64);
               }
            }
            loc_HashEvent.Set();
         }
      }

      public bool HasTorrent(string as_InfoHash64)
      {
         return GetManager(as_InfoHash64) != null;
      }

      public k_TorrentPeerState GetState(string as_InfoHash64)
      {
         TorrentManager loc_Manager = GetManager(as_InfoHash64);
         if (loc_Manager == null)
         {
            // Unknown hashes give null here, whereas StartTorrent and StopTorrent throw.
            return null;
         }

         return GetTorrentState(loc_Manager);
      }

      public int NetworkPort
      {
         get
         {
            // Reads the port through the engine, so it needs a client that has not been disposed.
            return mk_ClientEngine.Listener.Endpoint.Port;
         }
      }

      public bool RemoveTorrent(string as_InfoHash64)
      {
         Log.Debug("RemoveTorrent - Enter (Hash '{0}').", as_InfoHash64);

         TorrentManager lk_Manager = GetManager(as_InfoHash64);
         if (lk_Manager == null)
         {
            return false;
         }

         // The torrent is stopped before the writer lock is taken; only unregistering and removal
         // from the dictionary run under the lock.
         lk_Manager.Stop();

         Log.Debug("RemoveTorrent - Stopped manager (Hash '{0}').", as_InfoHash64);

         bool result;

         using (r_WriterLock lk_Writer = new r_WriterLock(mk_TorrentLock))
         {
            Log.Debug("RemoveTorrent - Unregistering manager (Hash '{0}').", as_InfoHash64);
            mk_ClientEngine.Unregister(lk_Manager);
            Log.Debug("RemoveTorrent - Unregistered manager (Hash '{0}').", as_InfoHash64);
            result = mk_TorrentManagerList.Remove(as_InfoHash64);
         }

         Log.Debug("Removed torrent ({1}) '{0}' from TorrentClient.", as_InfoHash64, result);
         // Returns true whenever the hash was found.
         return true;
      }

      public bool StartTorrent(string as_InfoHash64)
      {
         TorrentManager torrentManager = GetManager(as_InfoHash64);
         if (torrentManager == null)
         {
            throw new ArgumentOutOfRangeException("as_InfoHash64", "Unknown torrent.");
         }

         // A torrent that is already downloading or seeding returns false without calling Start.
         // Any other state, including Stopped, is started.
         if (torrentManager.State == TorrentState.Downloading || torrentManager.State == TorrentState.Seeding)
         {
            return false;
         }

         torrentManager.Start();
         return true;
      }

      public IEnumerable<k_TorrentPeerState> State
      {
         get
         {
            // The list is a snapshot filled under the reader lock, so later changes do not alter
            // it.
            using (r_ReaderLock lk_ReaderLock = new r_ReaderLock(mk_TorrentLock))
            {
               List<k_TorrentPeerState> lk_Result = new List<k_TorrentPeerState>(mk_TorrentManagerList.Count);
               foreach (TorrentManager lk_Manager in mk_TorrentManagerList.Values)
               {
                  lk_Result.Add(GetTorrentState(lk_Manager));
               }

               return lk_Result;
            }
         }
      }

      public bool StopTorrent(string as_InfoHash64)
      {
         Log.Debug("StopTorrent - Enter (Hash '{0}').", as_InfoHash64);

         TorrentManager lk_Manager = GetManager(as_InfoHash64);
         if (lk_Manager == null)
         {
            throw new ArgumentOutOfRangeException("as_InfoHash64", "Unknown torrent.");
         }
         // A torrent that is already stopped returns false; any other state is stopped.
         if (lk_Manager.State == TorrentState.Stopped)
         {
            return false;
         }

         lk_Manager.Stop();
         Log.Debug("StopTorrent - Stopped manager (Hash '{0}').", as_InfoHash64);
         return true;
      }

      public void Dispose()
      {
         if (mk_ClientEngine != null)
         {
            // Engine disposal errors are logged and swallowed, so the manager list is still
            // cleared. A second Dispose does nothing because the engine field is then null.
            try
            {
               mk_ClientEngine.Dispose();
            }
            catch (Exception ex)
            {
               Log.ErrorException("Failed to dispose the client engine. Exception: " + ex.Message, ex);
            }
            mk_ClientEngine = null;
            mk_TorrentManagerList.Clear();
         }
      }

      private void OnAnnounceComplete(object sender, AnnounceResponseEventArgs e)
      {
         // Only successful announces are logged, with the tracker's seeder and leecher counts.
         if (e.Successful)
         {
            Log.Debug("Announce completed successfully: " + e.Tracker.Complete + " seeder, " + e.Tracker.Incomplete + " leecher.");
         }
      }

      private void OnPeerDisconnected(object sender, PeerConnectionEventArgs e)
      {
         // Peers that exchanged no pieces in either direction are not logged.
         if (e.PeerID.PiecesSent != 0 || e.PeerID.PiecesReceived != 0)
         {
            Log.Debug("Torrent peer " + e.PeerID.PeerID + " (" + e.PeerID.Uri + ") for torrent '" + e.TorrentManager.Torrent.Name + "' disconnected: " + e.PeerID.PiecesSent + " pieces sent, " + e.PeerID.PiecesReceived + " pieces received.");
         }
      }

      private void OnPeersFound(object sender, PeersAddedEventArgs e)
      {
         if (e.NewPeers > 0)
         {
            Log.Debug(e.NewPeers + " torrent peer(s) found for '" + e.TorrentManager.Torrent.Name + "'.");
         }
      }

      private void OnPieceHashed(object ak_Sender, PieceHashedEventArgs ak_Args)
      {
         Log.Trace("TorrentClient hashed piece " + ak_Args.PieceIndex + " of '" + ak_Args.TorrentManager.Torrent.Name + "' as " + (ak_Args.HashPassed ? "complete" : "incomplete") + ".");
         // Per-piece events during a full hash check are suppressed; OnTorrentStateChanged reports
         // the end of hashing instead.
         if (ak_Args.TorrentManager.State != TorrentState.Hashing)
         {
            SendTorrentStateEvent(ak_Args.TorrentManager);
         }
      }

      private void OnTorrentStateChanged(object ak_Sender, TorrentStateChangedEventArgs ak_Args)
      {
         Log.Debug("State of torrent '" + ak_Args.TorrentManager.Torrent.Name + "' changed from " + ak_Args.OldState + " to " + ak_Args.NewState + ".");
         // Leaving Hashing wakes one CheckHash waiter for this torrent, found by the manager's
         // GetInfoHash64 string.
         if (ak_Args.OldState == TorrentState.Hashing && ak_Args.NewState != TorrentState.Hashing)
         {
            bool loc_Lock = false;
            AutoResetEvent loc_HashEvent;

            try
            {
               Monitor.Enter(mk_HashEvents, ref loc_Lock);
               if (mk_HashEvents.TryGetValue(ak_Args.TorrentManager.GetInfoHash64(), out loc_HashEvent))
               {
                  loc_HashEvent.Set();
               }
            }
            finally
            {
               if (loc_Lock)
               {
                  Monitor.Exit(mk_HashEvents);
               }
            }
         }

         // Every state change is forwarded, whether or not hashing ended.
         SendTorrentStateEvent(ak_Args.TorrentManager);
      }

      private TorrentManager GetManager(string as_InfoHash64)
      {
         // Null or empty keys throw rather than returning null.
         if (String.IsNullOrEmpty(as_InfoHash64))
         {
            throw new ArgumentException("as_InfoHash64 is null or empty.", "as_InfoHash64");
         }

         TorrentManager lk_Result;
         using (r_ReaderLock lk_Reader = new r_ReaderLock(mk_TorrentLock))
         {
            // A missing key leaves the result null.
            mk_TorrentManagerList.TryGetValue(as_InfoHash64, out lk_Result);
         }

         return lk_Result;
      }

      private static k_TorrentPeerState GetTorrentState(TorrentManager lk_Manager)
      {
         // Stores one byte per piece, 1 for present and 0 for missing; a bitfield of true, false,
         // true gives {1, 0, 1}.
         byte[] bitMap = new byte[lk_Manager.Bitfield.Length];
         int i = 0;
         foreach (bool piece in lk_Manager.Bitfield)
         {
            bitMap[i] = piece ? (byte)1 : (byte)0;
            i++;
         }

         // The snapshot copies the counters and the engine's peer id; TorrentState is the enum's
         // name as text.
         return new k_TorrentPeerState
                   {
                      Complete = lk_Manager.Complete,
                      DataBytesDownloaded = lk_Manager.Monitor.DataBytesDownloaded,
                      DataBytesUploaded = lk_Manager.Monitor.DataBytesUploaded,
                      DownloadSpeed = lk_Manager.Monitor.DownloadSpeed,
                      HashFails = lk_Manager.HashFails,
                      InfoHash64 = lk_Manager.Torrent.GetInfoHash64(),
                      IsInitialSeeding = lk_Manager.IsInitialSeeding,
                      IsHashChecked = lk_Manager.HashChecked,
                      Leechs = lk_Manager.Peers.Leechs,
                      Name = lk_Manager.Torrent.Name,
                      OpenConnections = lk_Manager.OpenConnections,
                      Progress = lk_Manager.Progress,
                      ProtocolBytesDownloaded = lk_Manager.Monitor.ProtocolBytesDownloaded,
                      ProtocolBytesUploaded = lk_Manager.Monitor.ProtocolBytesUploaded,
                      SavePath = lk_Manager.SavePath,
                      Seeds = lk_Manager.Peers.Seeds,
                      TorrentState = lk_Manager.State.ToString(),
                      UploadingTo = lk_Manager.UploadingTo,
                      UploadSpeed = lk_Manager.Monitor.UploadSpeed,
                      LastTrackerUpdate = lk_Manager.TrackerManager.LastUpdated,
                      BitMap = bitMap,
                      PieceCount = lk_Manager.Bitfield.Length,
                      PeerId = lk_Manager.Engine.PeerId,
                   };
      }

      private void Init(EngineSettings ak_EngineSettings, IPEndPoint ak_ListenerEndPoint, TorrentSettings ak_TorrentSettings, bool ab_EnableNATTraversal)
      {
         // Stored here for every TorrentManager that AddTorrent creates later.
         mk_TorrentSettings = ak_TorrentSettings;
         var loc_Listener = new SocketListener(ak_ListenerEndPoint);
         loc_Listener.NATTraversalEnabled = ab_EnableNATTraversal;
         mk_ClientEngine = new ClientEngine(ak_EngineSettings, loc_Listener);
      }

      private void SendTorrentStateEvent(TorrentManager ak_TorrentManager)
      {
         // Nothing is built when there are no subscribers; the info hash is copied into a fresh
         // array for each event.
         if (TorrentStateChangedEvent != null)
         {
            TorrentStateChangedEvent(this, ak_TorrentManager.Torrent.InfoHash.ToArray(), GetTorrentState(ak_TorrentManager));
         }
      }
   }
}
