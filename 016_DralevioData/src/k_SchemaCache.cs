#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;

#endregion // Using Directives

namespace Dralevio.Data
{
	/// <summary>Provides static (global to the process) caching of records.</summary>
	public sealed class k_SchemaCache : MarshalByRefObject, IRecordChangeSink, IDisposable
	{
		#region k_SchemaCache() - Constructor

		/// <summary>Constructor.</summary>
		private k_SchemaCache()
		{
			mk_Schemas = new Dictionary<string, k_TableSchema>();
			mk_RecordChangeSvr = k_RecordChangeServer.Instance;
			mk_CacheSettings = new Dictionary<string, k_CacheSettings>();

			// If registration fails, no change events arrive. Rows then leave the cache only
			// through ClearCache or the schema's own limits.
			try
			{
				mk_RecordChangeSvr.RegisterObserver(this);
			}
			catch
			{
				// -- The RecordChange server may not have been installed on this platform,
				// -- so ignore any exceptions.
			}
		}

		#endregion // k_SchemaCache() - Constructor

		#region ~k_SchemaCache() - Destructor

		/// <summary>Destructor.</summary>
		~k_SchemaCache()
		{
			Dispose(false);
		}

		#endregion // ~k_SchemaCache() - Destructor

		#region Static Interface

		#region Instance - Accessor

		/// <summary>Instance corresponding to this singleton object.</summary>
		public static k_SchemaCache Instance
		{
			get
			{
				// Terminate takes the same type lock. After it runs, the next access builds a
				// fresh instance, which registers again.
				lock (typeof(k_SchemaCache))
				{
					if (mk_Instance == null)
					{
						mk_Instance = new k_SchemaCache();
					}
					return mk_Instance;
				}
			}
		}

		#endregion // Instance - Accessor

		#region Terminate() - Method

		/// <summary>Terminates the schema cache for this process.</summary>
		public static void Terminate()
		{
			lock (typeof(k_SchemaCache))
			{
				if (mk_Instance != null)
				{
					mk_Instance.Dispose(true);
					mk_Instance = null;
				}
			}
		}

		#endregion // Terminate() - Method

		#region GetSchema() - Method

		/// <summary>Retrieves the schema for the record in the cached table.</summary>
		/// <param name="as_Table">Name of table.</param>
		/// <returns>Returns the named table.</returns>
		public static k_TableSchema GetSchema(string as_Table)
		{
			// Reading Instance first creates the singleton if needed, so mk_Instance is set for
			// the lookups below.
			lock (Instance.mk_Schemas)
			{
				k_TableSchema lk_Found;
				if (mk_Instance.mk_Schemas.TryGetValue(as_Table, out lk_Found))
				{
					return lk_Found;
				}
			}
			// On a miss the lock is released. RetrieveSchema checks the dictionary again under its
			// own lock, so a schema added by another thread in between is returned rather than
			// replaced.
			return mk_Instance.RetrieveSchema(as_Table, false);
		}

		#endregion // GetSchema() - Method

		#endregion // Static Interface

		#region Member Data

		private static k_SchemaCache mk_Instance; // -- Singleton.
		private readonly Dictionary<string, k_TableSchema> mk_Schemas;
		private readonly k_RecordChangeServer mk_RecordChangeSvr;
		private readonly IDictionary<string, k_CacheSettings> mk_CacheSettings;
		private bool mb_Disposed;

		#endregion // Member Data

		#region Dispose() Implementations

		/// <summary>Class destructor.</summary>
		/// <param name="ab_Disposing">True if IDisposable.Dispose() was called, false if class is being garbage collected.</param>
		private void Dispose(bool ab_Disposing)
		{
			if (mb_Disposed)
				return; // Ignore multiple calls.

			// The flag is set before clearing, so a second call, including one from the finalizer,
			// returns at once.
			mb_Disposed = true;

			lock (mk_Schemas)
			{
				mk_Schemas.Clear();
			}
		}

		/// <summary>Dispose IDisposable implementation.</summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion // Dispose() Implementations

		#region RetrieveSchema() - Method

		/// <summary>Retrieves (or creates) the schema for this table object.</summary>
		/// <param name="as_Table">Name of table.</param>
		/// <param name="ab_DontUseCache">'true' if the cache is not allowed to be used.</param>
		/// <returns>Returns the named table.</returns>
		private k_TableSchema RetrieveSchema(string as_Table, bool ab_DontUseCache)
		{
			lock (mk_Schemas)
			{
				k_TableSchema lk_Table;
				// When ab_DontUseCache is true, any existing schema is replaced by a new one and
				// its cached rows are dropped with it.
				if (!mk_Schemas.TryGetValue(as_Table, out lk_Table) || ab_DontUseCache)
				{
					k_CacheSettings lk_Settings;
					// Settings are read only when a schema is created. Settings added later do not
					// change a schema that is already cached.
					if (mk_CacheSettings.TryGetValue(as_Table, out lk_Settings))
					{
						lk_Table = new k_TableSchema(as_Table, lk_Settings.MaxRecordAge, lk_Settings.MaxRecordCount, lk_Settings.Enabled);
					}
					else
					{
						lk_Table = new k_TableSchema(as_Table);
					}
					mk_Schemas[as_Table] = lk_Table;
				}
				return lk_Table;
			}
		}

		#endregion // RetrieveSchema() - Method

		#region FireRecordChanged() - Method

		/// <summary>Send a record change event.</summary>
		/// <remarks>Useful for databases that do not have automatic triggers,
		/// the user must call this method when they know a change has been made
		/// to a record.</remarks>
		/// <param name="ae_ChangeType">Type of change that was made.</param>
		/// <param name="ai_Idx">IDX of the record that has changed.
		/// This parameter is only useful if ae_ChangeType is
		/// e_ChangeType.RecordChanged, the result is undefined
		/// otherwise.</param>
		/// <param name="as_Table">The name of the table the record is in.</param>
		public void FireRecordChanged(e_ChangeType ae_ChangeType, int ai_Idx, string as_Table)
		{
			try
			{
				// Failures are traced, not rethrown, so callers are not affected when the server
				// is missing.
				mk_RecordChangeSvr.FireRecordChanged(this, ae_ChangeType, ai_Idx, as_Table);
			}
			catch (Exception e)
			{
				Trace.TraceError(e.ToString());
			}
		}

		#endregion // FireRecordChanged() - Method

		#region OnRecordChanged() - Method

		/// <summary>
		/// Called when a change has been made to a record in a table.
		/// </summary>
		/// <param name="ak_Source">Observer that generated this event.</param>
		/// <param name="ae_ChangeType">Type of change that was made.</param>
		/// <param name="ai_Idx">IDX of the record that has changed.</param>
		/// <param name="as_TableName">Name of the table the record resides in.</param>
		/// <remarks>Warning: This method is called by the event listener that resides on another
		/// thread, thus you cannot call any methods that use the caller's "this" pointer as
		/// this is NOT valid in that environment.</remarks>
		public void OnRecordChanged(IRecordChangeSink ak_Source, e_ChangeType ae_ChangeType, int ai_Idx, String as_TableName)
		{
			// Events this instance fired itself are skipped, so announcing a change never evicts
			// rows from this cache. Events with a null or empty table name are skipped as well.
			if(ReferenceEquals(this, ak_Source) || as_TableName == null || as_TableName.Length == 0)
				return; // Ignore...

			k_TableSchema lk_Schema = null;
			// The lock covers only the lookup. Clearing or deleting rows happens outside it, in
			// the schema itself.
			lock (mk_Schemas)
			{
				mk_Schemas.TryGetValue(as_TableName, out lk_Schema);
			}

			// A table-wide change empties the rows but keeps the schema and its settings. ai_Idx
			// is not used here.
			if (ae_ChangeType == e_ChangeType.TableChanged)
			{
				if (lk_Schema != null)
				{
					lk_Schema.ClearRecords();
				}
				return;
			}

			k_DataRecord lk_Msg = null;
			// A row is deleted only if it is currently cached; an unknown table or index does
			// nothing. Deletion uses the record's _Key, not ai_Idx.
			if (lk_Schema != null)
			{
				lk_Msg = lk_Schema.GetRecord(ai_Idx);
			}

			if (lk_Schema != null && lk_Msg != null)
			{
				lk_Schema.DeleteRecord(lk_Msg._Key);
			}
		}

		#endregion // OnRecordChanged() - Method

		#region ClearCache() - Method

		/// <summary>Clears the cache, removing all of the cached records.</summary>
		/// <remarks>Useful when working with tables that may have data arrive into
		/// the table after the cache table contents has been retrieved</remarks>
		public void ClearCache()
		{
			// The schemas are copied under the lock so that ClearRecords runs without holding
			// mk_Schemas. Schemas added after the copy are not cleared.
			k_TableSchema[] lk_TmpArray = null;
			lock (mk_Schemas)
			{
				lk_TmpArray = new k_TableSchema[mk_Schemas.Count];
				mk_Schemas.Values.CopyTo(lk_TmpArray, 0);
			}

			foreach (k_TableSchema lk_Schema in lk_TmpArray)
			{
				lk_Schema.ClearRecords();
			}
		}

		#endregion // ClearCache() - Method

		#region AddCacheSettings() - Setup Method

		/// <summary>Adds caching settings for the specified table.</summary>
		/// <param name="as_TableName">Name of the table.</param>
		/// <param name="ak_CacheSettings">Caching settings.</param>
		public void AddCacheSettings(string as_TableName, k_CacheSettings ak_CacheSettings)
		{
			// The settings map is guarded by the mk_Schemas lock, the same lock RetrieveSchema
			// holds while reading it.
			lock (mk_Schemas)
			{
				mk_CacheSettings[as_TableName] = ak_CacheSettings;
			}
		}

		#endregion // AddCacheSettings() - Setup Method

		#region AddCacheExemption() - Method

		/// <summary>Adds a cache settings exemption, which means the table will not be cached.</summary>
		/// <param name="as_TableName">Name of the table.</param>
		public void AddCacheExemption(string as_TableName)
		{
			AddCacheSettings(as_TableName, new k_CacheSettings(false));
		}

		#endregion // AddCacheExemption() - Method

		#region AddCacheSettings() - Setup Method

		/// <summary>Adds caching settings for the specified table.</summary>
		/// <param name="as_TableName">Name of the table.</param>
		/// <param name="ar_MaxCacheAge">Maximum amount of time a record can be cached.</param>
		/// <param name="ai_MaxRecordCount">Maximum number of records that can be cached.</param>
		public void AddCacheSettings(string as_TableName, TimeSpan ar_MaxCacheAge, int ai_MaxRecordCount)
		{
			AddCacheSettings(as_TableName, new k_CacheSettings(ar_MaxCacheAge, ai_MaxRecordCount));
		}

		#endregion // AddCacheSettings() - Setup Method

		#region RemoveCacheExemption() - Method

		/// <summary>Removes a cache settings exemption, which means the table will be cached.</summary>
		/// <param name="as_TableName">Name of the table.</param>
		public void RemoveCacheExemption(string as_TableName)
		{
			k_CacheSettings lk_Settings;
			lock (mk_Schemas)
			{
				// Only a disabled entry is removed. Settings that set limits stay in place.
				if (mk_CacheSettings.TryGetValue(as_TableName, out lk_Settings) && !lk_Settings.Enabled)
				{
					mk_CacheSettings.Remove(as_TableName);
				}
			}
		}

		#endregion // RemoveCacheExemption() - Method
	}
}
