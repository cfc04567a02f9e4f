/*
 * Keeps one shared list of IRecordChangeSink observers, reached through the lazily created
 * Instance, and passes record-change notifications on to them. FireRecordChanged can register the
 * source first. It then copies the list under the lock and calls each sink outside it, skipping
 * the source when self-notification is suppressed. Any sink whose callback throws is unregistered.
 * Returning a null lease keeps the object alive for remoting.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;

namespace Dralevio.Data
{
	public class k_RecordChangeServer : MarshalByRefObject
	{
		protected ArrayList				mk_ObserverList;
		private static k_RecordChangeServer mk_Instance;

		#region Action methods

		// Spustí události napojené na změnu záznamu u vsech obserevrů
		public void FireRecordChanged( IRecordChangeSink ak_Source, e_ChangeType ae_ChangeType, 
			int ai_Idx, string as_TableName )
		{
			// The short overload always registers a missing source and never notifies the source
			// itself.
			FireRecordChanged( ak_Source, ae_ChangeType, ai_Idx, as_TableName, true, true );
		}

		public void FireRecordChanged(IRecordChangeSink ak_Source, e_ChangeType ae_ChangeType,
			int ai_Idx, string as_TableName, bool ab_AutoRegister, bool ab_NoSelfNotify)
		{
			if ( ab_AutoRegister && mk_ObserverList.IndexOf( ak_Source ) < 0 )
				RegisterObserver( ak_Source );

			ArrayList lk_Observers;
			lock ( this )
			{
				// The snapshot lets sinks register or unregister during callbacks without breaking
				// enumeration of the shared ArrayList, which would otherwise throw
				// InvalidOperationException.
				lk_Observers = mk_ObserverList.Clone() as ArrayList;
			}

			foreach ( IRecordChangeSink lk_Sink in lk_Observers )
				if( !ab_NoSelfNotify || lk_Sink != ak_Source )
					try
					{
						lk_Sink.OnRecordChanged( ak_Source, ae_ChangeType, ai_Idx, as_TableName );
					}
					catch
					{ 
						// The exception is swallowed, not rethrown, and later fires skip the
						// removed sink.
						UnregisterObserver( lk_Sink );
					}
		}

		#endregion

		#region Observers' list handlers

		// Vkladani a odebirani posluchacu do/ze seznamu
		public void RegisterObserver( IRecordChangeSink ak_Sink )
		{
			if ( ak_Sink == null )
				return;

			bool lb_CacheChange = false;
			lock ( this )
				if ( mk_ObserverList.IndexOf( ak_Sink )<0 )
				{
					mk_ObserverList.Add( ak_Sink );
					lb_CacheChange = true;
				}

			// ClearCache runs only for a sink that was newly added, and it runs outside the lock.
			if (lb_CacheChange)
				ak_Sink.ClearCache();
		}

		public void UnregisterObserver( IRecordChangeSink ak_Sink )
		{
			lock( this )
			{
				for ( int i = 0; i < mk_ObserverList.Count; i++ )
					if ( mk_ObserverList[ i ] == ak_Sink )
					{
						mk_ObserverList.RemoveAt( i );
						break;
					}
			}
		}

		#endregion

		protected k_RecordChangeServer()
		{
			mk_ObserverList = new ArrayList();
		}

		public override object InitializeLifetimeService()
		{
			// A null lease means remoting never expires this object.
			return null;
		}
		
		public static k_RecordChangeServer Instance
		{
			get
			{
				// Locking on the type ensures that concurrent first calls create only one
				// instance.
				lock(typeof(k_RecordChangeServer))
				{
					if ( mk_Instance == null )
						mk_Instance = new k_RecordChangeServer();
					return mk_Instance;
				}
			}
		}
		
	}
}
