/*
 * Runs an embedded BitTorrent tracker that listens over HTTP, and builds torrent metadata as byte
 * arrays. Each constructor turns its arguments into one URL prefix and hands it to StartTracker,
 * which creates the listener and tracker, sets the announce interval, links them and starts
 * listening. StartTorrent and StopTorrent load torrent bytes, taken either from a file or given
 * directly, wrap them as a trackable, and add or remove it while holding a writer lock. State
 * takes a snapshot of the tracked torrents under a reader lock. The static creators hash a
 * directory or a file list into an in-memory torrent, and Dispose stops the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MonoTorrent.Tracker;
using MonoTorrent.Tracker.Listeners;

using NLog;
using Dralevio.Common;
using TorrentCreator = MonoTorrent.Common.TorrentCreator;
using TorrentCreatorEventArgs = MonoTorrent.Common.TorrentCreatorEventArgs;

namespace Dralevio.Longinus.Common.Torrent
{
	/// <summary>
	/// The tracker starts listening inside the constructor, so a created instance is already
	/// serving announces until Dispose is called.
	/// </summary>
	public class k_TorrentTracker : ITorrentTracker, IDisposable
	{
		private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();
		
        /// <summary>
        /// Assigned once in StartTracker and set to null by Dispose; every torrent operation reads
        /// it directly.
        /// </summary>
        private MonoTorrent.Tracker.Tracker mk_Tracker;
        private ListenerBase mk_TrackerListener;
        /// <summary>
        /// Serializes Add and Remove (writer) against the enumeration in State (reader), so a
        /// snapshot never sees the collection change while it is being walked.
        /// </summary>
        private readonly ReaderWriterLock mk_TorrentLock = new ReaderWriterLock();
        /// <summary>
        /// Holds the exact prefix that the listener was started with.
        /// </summary>
        private string ms_TrackerUrl;


        public k_TorrentTracker( string as_TrackerUri, int ai_AnnounceIntervalInSec )
        {
            // The URI is used unchanged as the listener prefix, so it must already be a complete
            // HTTP prefix.
            if ( string.IsNullOrEmpty( as_TrackerUri ) )
            {
                throw new ArgumentNullException( "as_TrackerUri" );
            }

            StartTracker( ai_AnnounceIntervalInSec, as_TrackerUri );
        }

        public k_TorrentTracker( string as_TrackerHost, int ai_TrackerPort, int ai_AnnounceIntervalInSec )
        {
            if ( string.IsNullOrEmpty( as_TrackerHost ) )
            {
                throw new ArgumentNullException( "as_TrackerHost" );
            }

            StartTracker( ai_AnnounceIntervalInSec, string.Format( "http://{0}:{1}/", as_TrackerHost, ai_TrackerPort ) );
        }

        public k_TorrentTracker( System.Net.IPAddress ak_TrackerHostIPAddress, int ai_TrackerPort, int ai_AnnounceIntervalInSec )
        {
            if ( ak_TrackerHostIPAddress == null )
            {
                throw new ArgumentNullException( "ak_TrackerHostIPAddress" );
            }

            // The address is formatted with its ToString form, then built into the same prefix
            // shape as the host-name constructor.
            StartTracker( ai_AnnounceIntervalInSec, string.Format( "http://{0}:{1}/", ak_TrackerHostIPAddress, ai_TrackerPort ) );
        }


        public bool StartTorrent(string as_TorrentFilePath)
        {
            if ( string.IsNullOrEmpty( as_TorrentFilePath ) )
            {
                throw new ArgumentException( "as_TorrentFilePath is null or empty." );
            }

            // The existence check gives a FileNotFoundException that names the path before any
            // read is attempted.
            if ( !File.Exists( as_TorrentFilePath ) )
            {
                throw new FileNotFoundException( "Torrent file not found.", as_TorrentFilePath );
            }

            byte[] lk_TorrentBytes = File.ReadAllBytes( as_TorrentFilePath );
            return StartTorrent( lk_TorrentBytes );
        }

        public bool StartTorrent(byte[] ak_TorrentBytes)
        {
            if ( ak_TorrentBytes == null )
            {
                throw new ArgumentNullException( "ak_TorrentBytes" );
            }

            MonoTorrent.Common.Torrent lk_Torrent = MonoTorrent.Common.Torrent.Load( ak_TorrentBytes );
            // The trackable is built from the parsed torrent, so the tracker identifies entries by
            // the torrent's content and not by the file path it came from.
            ITrackable lk_Trackable = new InfoHashTrackable( lk_Torrent );
            
			using ( new r_WriterLock( mk_TorrentLock ) )
			{
                // Add reports false instead of throwing when the tracker refuses the torrent, and
                // that false is passed straight back to the caller.
                if ( !mk_Tracker.Add( lk_Trackable ) )
                {
                    Log.Debug( "k_TorrentTracker: Could not add the torrent '" + lk_Torrent.Name + "'to the tracker." );
                    return false;
                }
            }
            // Reached only after a successful Add, once the writer lock has been released.
            Log.Debug( "k_TorrentTracker: Added torrent to the tracker '" + lk_Torrent.Name + "'." );
            return true;
        } // StartTorrent

        public IEnumerable<k_TrackerState> State
        {
            get
            {
                // The capacity is only a starting size; the list grows if more torrents are found
                // while it is being filled.
                var lk_Result = new List<k_TrackerState>( mk_Tracker.Count );
                
                using ( new r_ReaderLock( mk_TorrentLock ) )
                {
                    foreach ( SimpleTorrentManager lk_TrackerTorrent in mk_Tracker )
                    {
                        // Each entry copies the name and the complete, incomplete, downloaded and
                        // peer counts at this moment, so the returned list does not change as
                        // peers announce later.
                        lk_Result.Add( new k_TrackerState( lk_TrackerTorrent.Trackable.Name, lk_TrackerTorrent.Complete, lk_TrackerTorrent.Incomplete, lk_TrackerTorrent.Downloaded, lk_TrackerTorrent.Count ) );
                    }
                }
                // A new list is returned on every read, so callers can enumerate it without
                // holding the lock.
                return lk_Result;
            }
        } // State

        public bool StopTorrent(string as_TorrentFilePath)
        {
            if ( string.IsNullOrEmpty( as_TorrentFilePath ) )
            {
                throw new ArgumentException( "as_TorrentFilePath is null or empty." );
            }

            if ( !File.Exists( as_TorrentFilePath ) )
            {
                throw new FileNotFoundException( "Torrent file not found.", as_TorrentFilePath );
            }

            byte[] lk_TorrentBytes = File.ReadAllBytes( as_TorrentFilePath );
            return StopTorrent( lk_TorrentBytes );
        }

        public bool StopTorrent(byte[] ak_TorrentBytes)
        {
            if ( ak_TorrentBytes == null )
            {
                throw new ArgumentNullException( "ak_TorrentBytes" );
            }

            MonoTorrent.Common.Torrent lk_Torrent = MonoTorrent.Common.Torrent.Load( ak_TorrentBytes );
            // The trackable is rebuilt from the bytes in the same way StartTorrent builds it, so
            // passing the same torrent file finds the entry that StartTorrent added.
            ITrackable lk_Trackable = new InfoHashTrackable( lk_Torrent );
			using ( new r_WriterLock( mk_TorrentLock ) )
			{
                // Contains and Remove run under one writer lock, so no other add or remove can
                // happen between the check and the removal.
                if ( mk_Tracker.Contains( lk_Trackable ) )
                {
                    mk_Tracker.Remove( lk_Trackable );
                    Log.Debug( "k_TorrentTracker: removed torrent from the tracker - " + lk_Torrent.Name );
                    return true;
                }
                Log.Debug( "k_TorrentTracker: torrent not found - " + lk_Torrent.Name );
            }
            // Reached only when the torrent was not found; nothing in the tracker changes.
            return false;
        } // StopTorrent

        public static byte[] CreateTorrentForDirectory( string as_SrcPath, bool ab_Recursive, string as_TrackerUrl, string as_Publisher )
        {
            // Uses normal priority and no progress handler.
            return CreateTorrentForDirectory( as_SrcPath, ab_Recursive, as_TrackerUrl, as_Publisher, MonoTorrent.Common.Priority.Normal, null );
        }

        public static byte[] CreateTorrentForDirectory( string as_SrcPath, bool ab_Recursive
            , string as_TrackerUrl
            , string as_Publisher
            , MonoTorrent.Common.Priority ae_Priority
            , EventHandler<TorrentCreatorEventArgs> ak_HashedEventHandler)
        {
            // The two true arguments are passed to the creator without change; the optional
            // handler is given here and detached again in the finally block.
            TorrentCreator lk_Creator = TorrentCreator.CreateForDirectory( as_SrcPath, ab_Recursive, as_TrackerUrl, as_Publisher, true, true, ae_Priority, ak_HashedEventHandler );
            try
            {
                Log.Debug( "k_TorrentTracker: Creating torrent for directory ... Announce={0}; Path={1}", as_TrackerUrl, as_SrcPath );
                using ( var lk_Output = new MemoryStream( 1024 ) )
                {
                    // Writes the whole torrent into the memory stream, which grows past its
                    // starting 1024 bytes as needed; ToArray then copies out only the bytes that
                    // were written.
                    lk_Creator.Create( lk_Output );
                    Log.Debug( "k_TorrentTracker: Torrent created." );
                    return lk_Output.ToArray();
                }
            }
            catch ( Exception lk_Exception )
            {
                Log.ErrorException( "k_TorrentTracker: Exception during the torrent creation.", lk_Exception );
                // The failure is logged here, then still passed to the caller.
                throw lk_Exception;
            }
            finally
            {
                // Runs whether creation succeeded or failed, so the caller's handler is never left
                // attached to the creator.
                if ( null != ak_HashedEventHandler )
                {
                    lk_Creator.Hashed -= ak_HashedEventHandler;
                }
            }
        } // CreateTorrentForDirectory

        public static byte[] CreateTorrentForFiles( string as_SrcBasePath, IEnumerable<string> ak_FilePathes
            , string as_TrackerUrl
            , string as_Publisher
            , MonoTorrent.Common.Priority ae_Priority
            , EventHandler<TorrentCreatorEventArgs> ak_HashedEventHandler )
        {
            // Works like the directory variant, but takes an explicit list of file paths together
            // with the base path they are placed under.
            TorrentCreator lk_Creator = TorrentCreator.CreateForFiles( as_SrcBasePath, ak_FilePathes, as_TrackerUrl, as_Publisher, true, true, ae_Priority, ak_HashedEventHandler );
            try
            {
                Log.Debug( "k_TorrentTracker: Creating torrent for files ... Announce={0}; BasePath={1}", as_TrackerUrl, as_SrcBasePath );
                using ( var lk_Output = new MemoryStream( 1024 ) )
                {
                    lk_Creator.Create( lk_Output );
                    Log.Debug( "k_TorrentTracker: Torrent created." );
                    return lk_Output.ToArray();
                }
            }
            catch ( Exception lk_Exception )
            {
                Log.ErrorException( "k_TorrentTracker: Exception during the torrent creation.", lk_Exception );
                throw lk_Exception;
            }
            finally
            {
                if ( null != ak_HashedEventHandler )
                {
                    lk_Creator.Hashed -= ak_HashedEventHandler;
                }
            }
        } // CreateTorrentForFiles

        /// <summary>
        /// The steps run in order: create the listener, create the tracker, set the interval,
        /// register the listener, and only then start listening, so the first request arrives at a
        /// tracker that is fully set up.
        /// </summary>
        private void StartTracker(int ai_AnnounceIntervalInSec, string as_HttpPrefix)
        {
            Log.Debug( "k_TorrentTracker: Listening at: {0}", as_HttpPrefix );

            ms_TrackerUrl = as_HttpPrefix;
            mk_TrackerListener = new HttpListener(as_HttpPrefix);
			mk_Tracker = new MonoTorrent.Tracker.Tracker();
            // For example, 1800 seconds gives a 30-minute announce interval for the tracker.
            mk_Tracker.AnnounceInterval = TimeSpan.FromSeconds( ai_AnnounceIntervalInSec );
            mk_Tracker.RegisterListener(mk_TrackerListener);
            mk_TrackerListener.Start();
        }

        public void Dispose()
        {
            // The null check makes a second Dispose do nothing. After the first Dispose, methods
            // that use mk_Tracker fail because the field is null.
            if ( null != mk_Tracker )
            {
                mk_TrackerListener.Stop();
                mk_TrackerListener = null;
                mk_Tracker = null;
            }
        }

    } // k_TorrentTracker
}
