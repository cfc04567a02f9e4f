/*
 * Describes one database table: its columns, read from SQL Server metadata, and its single int key
 * column. It also keeps a cache of loaded k_DataRecord objects, held by weak references and keyed
 * by record key. The constructor validates the cache limits and reads column info with a zero-row
 * query. GetFieldMap turns an enum type into column positions, builds that map once per enum and
 * reuses it. GetRecord and AddRecord enforce the age and count limits and drop collected or stale
 * entries. A maximum age of zero turns the cache off completely.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Dralevio.Data
{
	public class k_TableSchema
	{
		#region Column info

		/// <summary>
		/// Holds the metadata for one column, copied from the reader's schema table.
		/// </summary>
		public struct r_ColumnInfo
		{
			public string ms_Name;
			public Type mk_DataType;
			public bool mb_AllowDBNull;
			public bool mb_IsKey;
			public bool mb_Identity;
			public bool mb_AutoIncrement;
		}

		// Zjistí informace o sloupcích
		private static r_ColumnInfo[] ReadColumns( string as_TableName )
		{
			DataTable lk_Schema = null;

			using ( k_SqlCon lk_Connection = new k_SqlCon() )
			{
				// Doubling ] escapes the name inside bracket quoting, so the name cannot end the
				// identifier early; a null name yields "[]".
				string ls_QuotedName = as_TableName == null ? "" : as_TableName.Replace( "]", "]]" );
				SqlCommand lk_Command = lk_Connection.CreateCommand("SELECT TOP 0 * FROM [" + ls_QuotedName + "]");
				// TOP 0 returns no rows, and KeyInfo makes the provider fill in IsKey and the
				// other key metadata that the loop below reads.
				using (SqlDataReader lk_Reader = lk_Command.ExecuteReader(CommandBehavior.KeyInfo))
				{
					lk_Schema = lk_Reader.GetSchemaTable();
				}
			}

			DataColumn lk_ColSchemaName = lk_Schema.Columns["ColumnName"];
			DataColumn lk_ColSchemaKey = lk_Schema.Columns["IsKey"];
			DataColumn lk_ColSchemaDataType = lk_Schema.Columns["DataType"];
			DataColumn lk_ColSchemaAllowNull = lk_Schema.Columns["AllowDBNull"];
			DataColumn lk_ColSchemaAutoIncr = lk_Schema.Columns["IsAutoIncrement"];
			DataColumn lk_ColSchemaIdentity = lk_Schema.Columns["IsIdentity"];

			// There is one entry per schema row, meaning one per result column, in result order.
			r_ColumnInfo[] ak_Columns = new r_ColumnInfo[ lk_Schema.Rows.Count ];
			for ( int i=0; i<ak_Columns.Length; i++ )
			{
				DataRow lk_Row = lk_Schema.Rows[i];
				ak_Columns[i].mb_IsKey = (bool) lk_Row[ lk_ColSchemaKey ];
				ak_Columns[i].ms_Name = (string) lk_Row[ lk_ColSchemaName ];
				ak_Columns[i].mb_AllowDBNull = (bool) lk_Row[ lk_ColSchemaAllowNull ];
				ak_Columns[i].mk_DataType = (Type) lk_Row[ lk_ColSchemaDataType ];
				ak_Columns[i].mb_AutoIncrement = (bool) lk_Row[ lk_ColSchemaAutoIncr ];
				ak_Columns[i].mb_Identity = (bool) lk_Row[ lk_ColSchemaIdentity ];
			}

			return ak_Columns;
		}

		#endregion

		/// <summary>
		/// A zero age means caching is off; GetRecord and AddRecord test it first.
		/// </summary>
		private TimeSpan				mr_MaxCacheAge;
		private int					mi_MaxCacheCount;

		private readonly string			ms_TableName;
		/// <summary>
		/// Stays -1 when the table has no key column.
		/// </summary>
		private readonly int			mi_KeyColumn;
		private readonly r_ColumnInfo[] mk_Columns;
		/// <summary>
		/// Pairs each enum type with its map; the list is searched linearly.
		/// </summary>
		private readonly List<KeyValuePair<Type,int[]>> mk_FieldMaps;
		/// <summary>
		/// Weak references let cached records be collected once nothing else uses them.
		/// </summary>
		private readonly Dictionary<object,WeakReference> mk_Records;

		public k_TableSchema( string as_TableName ): this(as_TableName, k_CacheSettings.DefaultMaxRecordAge, k_CacheSettings.DefaultMaxRecordCount) {}

		/// <summary>
		/// A disabled cache is passed on with a zero age.
		/// </summary>
		public k_TableSchema( string as_TableName, TimeSpan ar_MaxCacheAge, int ai_MaxCacheCount, bool ab_CacheEnabled ): this(as_TableName, ab_CacheEnabled ? ar_MaxCacheAge : TimeSpan.Zero, ai_MaxCacheCount) {}

		public k_TableSchema( string as_TableName, TimeSpan ar_MaxCacheAge, int ai_MaxCacheCount )
		{
			if(ar_MaxCacheAge.Ticks < 0)
				throw new ArgumentException("Maximal record age must be non-negative", "ar_MaxCacheAge");
			if(ai_MaxCacheCount < 0)
				throw new ArgumentException("Maximal record count must be non-negative", "ai_MaxCacheCount");

			// A count limit of zero also forces the age to zero, so UseRecordCache becomes false.
			if(ai_MaxCacheCount == 0)
				ar_MaxCacheAge = TimeSpan.Zero;

			mr_MaxCacheAge = ar_MaxCacheAge;
			mi_MaxCacheCount = ai_MaxCacheCount;

			ms_TableName = as_TableName;
			mk_FieldMaps = new List<KeyValuePair<Type,int[]>>(1);
			mk_Columns = ReadColumns( as_TableName );
			mi_KeyColumn = -1;
			// Example: columns Id (int key) and Name give key index 0. A second key column throws,
			// and so does a non-int key.
			for ( int i=0; i<mk_Columns.Length; i++ )
			{
				if ( mk_Columns[i].mb_IsKey )
				{
					if ( mk_Columns[i].mk_DataType != typeof(int) )
						throw new Exception("Primary key is of wrong type");
					if ( mi_KeyColumn >= 0 )
						throw new Exception("Combined primary keys not supported");
					mi_KeyColumn = i;
				}
			}

			mk_Records = new Dictionary<object,WeakReference>();
		}

		public string TableName
		{
			get { return ms_TableName; }
		}

		public int KeyColumnIndex
		{
			get { return mi_KeyColumn; }
		}

		public r_ColumnInfo[] Columns
		{
			get { return mk_Columns; }
		}

		#region Record cache

		public TimeSpan MaxCacheAge
		{
			get { return mr_MaxCacheAge; }
			set
			{
				if(value.Ticks < 0)
					throw new ArgumentException("Maximal record age must be non-negative", "MaxCacheAge");

				mr_MaxCacheAge = value;
			}
		}

		public int MaxCacheCount
		{
			get { return mi_MaxCacheCount; }
			set
			{
				if(value < 0)
					throw new ArgumentException("Maximal record count must be non-negative", "MaxCacheCount");

				if(value == 0)
					mr_MaxCacheAge = TimeSpan.Zero;

				mi_MaxCacheCount = value;
			}
		}

		/// <summary>
		/// Depends only on the age; the count limit is not checked here.
		/// </summary>
		public bool UseRecordCache
		{
			get { return mr_MaxCacheAge.Ticks != 0; }
		}

		/// <summary>
		/// Only the age is reset. Existing entries stay, but GetRecord stops looking at them.
		/// </summary>
		public void PreventCaching()
		{
			mr_MaxCacheAge = TimeSpan.Zero;
		}

		#endregion

		#region Field maps

		/// <summary>
		/// The map's index is an enum member's integer value and its element is a column position,
		/// or -1 when unmapped. Example: enum {Id=0, Name=1, Note=2} over columns Id (identity
		/// key), Name and Price gives {-1, 1, -1}.
		/// </summary>
		public int[] GetFieldMap( Type ak_EnumType )
		{
			lock( mk_FieldMaps )
			{
				for ( int i=0; i<mk_FieldMaps.Count; i++ )
				{
					if ( mk_FieldMaps[i].Key.Equals( ak_EnumType ) )
						return mk_FieldMaps[i].Value;
				}

				int[] lk_Fields = new int[ Enum.GetValues( ak_EnumType ).Length ];
				for ( int i=0; i<lk_Fields.Length; i++ )
					lk_Fields[i] = -1;

				for ( int i=0; i<mk_Columns.Length; i++ )
				{
					try
					{
						r_ColumnInfo lk_Col = mk_Columns[i];
						// An identity primary key is left unmapped. Names are matched
						// case-insensitively, and columns not in the enum are skipped by the
						// catch.
						if( !lk_Col.mb_IsKey || !lk_Col.mb_Identity ) // sloupec není index nebo není IDENTITY PRIMARY KEY
							lk_Fields[ (int) Enum.Parse( ak_EnumType, lk_Col.ms_Name, true ) ] = i;
					}
					catch(ArgumentException) // jeho jméno není prvkem enumeratoru...
					{
					}
				}

				// Built under the lock, so later calls for the same enum return this same array.
				mk_FieldMaps.Add( new KeyValuePair<Type,int[]>( ak_EnumType, lk_Fields ) );
				return lk_Fields;
			}
		}

		#endregion

		#region Record caching

		public k_DataRecord GetRecord(object ak_Key)
		{
			// A cache that is off returns null without locking. Existing entries are still looked
			// up when the count has reached the limit.
			if(mr_MaxCacheAge.Ticks == 0)
				return null;

			k_DataRecord lk_Record = null;
			WeakReference lk_Ref;
			lock( mk_Records )
				if( mk_Records.TryGetValue( ak_Key, out lk_Ref ) )
				{
					lk_Record = lk_Ref.Target as k_DataRecord;
					// Entries whose record was garbage-collected or has aged past the limit are
					// evicted on access. AddRecord also prunes them when the cache is full.
					if(lk_Record == null || lk_Record.Age > mr_MaxCacheAge)
					{
						lk_Record = null;
						mk_Records.Remove( ak_Key );
					}
				}
			return lk_Record;
		}

		public void AddRecord( k_DataRecord ak_Record )
		{
			if(mr_MaxCacheAge.Ticks == 0)
				return;

			lock ( mk_Records )
			{
				// A record whose key is already cached replaces the entry even when the cache is
				// full, so a reloaded record is not shadowed by the old one.
				if( mk_Records.Count >= mi_MaxCacheCount && !mk_Records.ContainsKey( ak_Record._Key ) )
				{
					PruneRecords();
					// If the cache is still full after pruning, the new record is simply not
					// cached. Example: limit 2, two live and fresh entries, so a third key is
					// dropped.
					if( mk_Records.Count >= mi_MaxCacheCount )
						return;
				}
				// The weak reference is created without resurrection tracking.
				mk_Records[ ak_Record._Key ] = new WeakReference( ak_Record, false );
			}
		}

		// Removes entries whose record was garbage-collected or has aged past the limit.
		// The caller holds the lock on mk_Records.
		private void PruneRecords()
		{
			List<object> lk_Dead = new List<object>();
			foreach( KeyValuePair<object,WeakReference> lk_Pair in mk_Records )
			{
				k_DataRecord lk_Record = lk_Pair.Value.Target as k_DataRecord;
				if( lk_Record == null || lk_Record.Age > mr_MaxCacheAge )
					lk_Dead.Add( lk_Pair.Key );
			}
			foreach( object lk_Key in lk_Dead )
				mk_Records.Remove( lk_Key );
		}

		public void UpdateRecord( object ak_Key )
		{
			lock ( mk_Records ) {}
		}

		public void DeleteRecord( object ak_Key )
		{
			// Removes the entry whether or not caching is currently on.
			lock ( mk_Records )
				mk_Records.Remove( ak_Key );
		}

		public void ClearRecords()
		{
			lock ( mk_Records )
				mk_Records.Clear();
		}

		#endregion

		#region Interface IEquatable

		public override int GetHashCode()
		{
			return ms_TableName.GetHashCode();
		}

		/// <summary>
		/// Equality compares the table name, key column and cache limits. Hashing uses only the
		/// name, so objects that are equal always hash the same.
		/// </summary>
		public override bool Equals( object obj )
		{
			k_TableSchema sc = obj as k_TableSchema;
			if ( sc == null )
				return false; // Pokud nelze pøetypovat na k_TableSchema, tak to vùbec nemùže být stejná instance nebo "pseudodvojník"
			else
				return object.ReferenceEquals( this, obj ) // Jednodušší test - stejná instance
					|| ms_TableName == sc.ms_TableName // Složitìjší test - TableName je pøece jen jedna z (pro nás) klíèových charakteristik.
						&& mi_KeyColumn == sc.mi_KeyColumn
						&& mi_MaxCacheCount == sc.mi_MaxCacheCount
						&& mr_MaxCacheAge == sc.mr_MaxCacheAge;
		}

		#endregion
	}
}
