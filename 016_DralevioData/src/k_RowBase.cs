using System;
using System.Data.SqlClient;
using Dralevio.Common;

namespace Dralevio.Data
{
	/// <summary>
	/// Zaklad pro vsechny typovane tabulky v DB
	/// </summary>
	public class k_RowBase
	{
		private readonly string ms_TableName;
		private readonly Type	 mk_EnumType;
		protected k_DataRecord mk_Storage;

		#region Tvorici metody

		/// <summary>
		/// Zakladni metoda, vytvoří objekt a nacte data, pokud
		///  zaznam chybi, vyvola vyjimku
		/// </summary>
		/// <param name="ai_Idx">index objektu</param>
		/// <param name="ak_RowType">typ objektu</param>
		public static k_RowBase LoadThrow(int ai_Idx, Type ak_RowType)
		{
			// The type must derive from k_RowBase and have a public parameterless constructor.
			// Otherwise the cast yields null and Select throws NullReferenceException.
			k_RowBase lk_Obj = Activator.CreateInstance( ak_RowType ) as k_RowBase;
			lk_Obj.Select( ai_Idx );
			return lk_Obj;
		}

		/// <summary>
		/// Zakladni metoda, vytvoří objekt a nacte data, pokud
		///  zaznam chybi, vyvola vyjimku
		/// </summary>
		/// <param name="ai_Idx">index objektu</param>
		public static T LoadThrow<T>(int ai_Idx) where T : k_RowBase,new()
		{
			T k_Obj = new T();
			k_Obj.Select( ai_Idx );
			return k_Obj;
		}

		/// <summary>
		/// Zakladni metoda, vytvoří objekt a nacte data, pokud
		///  zaznam chybi, vyvola vyjimku
		/// </summary>
		/// <param name="ai_Idx">index objektu</param>
		/// <param name="ab_Reload">Urceno pouze pro testovani platnosti references, nedulezite</param>
		public static T LoadThrow<T>(int ai_Idx, bool ab_Reload) where T : k_RowBase,new()
		{
			T k_Obj = new T();
			k_Obj.Select( ai_Idx, ab_Reload );
			return k_Obj;
		}

		/// <summary>
		/// Zakladni metoda, vytvoří objekt a nacte data
		/// </summary>
		/// <param name="ai_Idx">index objektu</param>
		/// <param name="ak_RowType">typ objektu</param>
		public static k_RowBase TryLoad(int ai_Idx, Type ak_RowType)
		{
			k_RowBase lk_Obj = Activator.CreateInstance( ak_RowType ) as k_RowBase;
			if ( lk_Obj.TrySelect( ai_Idx ) )
				return lk_Obj;
			return null;
		}

		/// <summary>
		/// Zakladni metoda, vytvoří objekt a nacte data
		/// </summary>
		/// <param name="ai_Idx">index objektu</param>
		public static T TryLoad<T>(int ai_Idx) where T : k_RowBase,new()
		{
			T k_Obj = new T();
			if ( !k_Obj.TrySelect( ai_Idx ) )
				return null;
			return k_Obj;
		}

		/// <summary>
		/// Zakladni metoda, vytvoří objekt a nacte data
		/// </summary>
		/// <param name="ai_Idx">index objektu</param>
		/// <param name="ab_Reload">Urceno pouze pro testovani platnosti references, nedulezite</param>
		public static T TryLoad<T>(int ai_Idx, bool ab_Reload) where T : k_RowBase,new()
		{
			T k_Obj = new T();
			if ( !k_Obj.TrySelect( ai_Idx, ab_Reload ) )
				return null;
			return k_Obj;
		}

		/// <summary>
		/// Vytvoreni objektu z aktualniho streamu, tedy odpadne in-memory select,
		/// nahrazuje metodu new a Select
		/// </summary>
		public static k_RowBase Load(int ai_Idx, Type ak_RowType, k_TableSchema ak_Schema, SqlDataReader ak_DataReader)
		{
			// Fills a record from a reader already positioned on a row. When the schema cache
			// holds a live record for the key, that shared instance is refreshed in place, so
			// every row object for the key sees the new values.
			k_RowBase lk_Obj = Activator.CreateInstance( ak_RowType ) as k_RowBase;
			k_DataRecord lk_Storage;
			// The lookup, the creation and the fill happen under the schema lock, so two loads of
			// the same key do not build separate records.
			lock( ak_Schema )
			{
				lk_Storage = ak_Schema.GetRecord( ai_Idx );
				if ( lk_Storage == null )
				{
					// A freshly built record is filled with the second argument true. A cached one
					// is refilled with false. The meaning of the flag is defined in k_DataRecord.
					lk_Storage = new k_DataRecord( ak_Schema.TableName, ai_Idx, ak_Schema, lk_Obj.mk_EnumType, true ); 
					lk_Storage.Select( ak_DataReader, true );
				}
				else
					lk_Storage.Select(ak_DataReader, false);
				// The row object points at the shared cached record, so writes through one row
				// object are visible through the others.
				lk_Obj.mk_Storage = lk_Storage;
			}
			return lk_Obj;
		}

		public static T Load<T>(int ai_Idx, k_TableSchema ak_Schema, SqlDataReader ak_DataReader) where T : k_RowBase,new()
		{
			T lk_Obj = new T();
			k_DataRecord lk_Storage;
			lock( ak_Schema )
			{
				lk_Storage = ak_Schema.GetRecord( ai_Idx );
				if ( lk_Storage == null )
				{
					lk_Storage = new k_DataRecord( ak_Schema.TableName, ai_Idx, ak_Schema, lk_Obj.mk_EnumType, true ); 
					lk_Storage.Select( ak_DataReader, true );
				}
				else
					lk_Storage.Select(ak_DataReader, false);

				lk_Obj.mk_Storage = lk_Storage;
			}

			return lk_Obj;
		}

		public static T Load<T>(int ai_Idx, k_TableSchema ak_Schema, SqlDataReader ak_DataReader, params int[] ak_ReaderFields) where T : k_RowBase,new()
		{
			T lk_Obj = new T();
			k_DataRecord lk_Storage;
			lock( ak_Schema )
			{
				lk_Storage = ak_Schema.GetRecord( ai_Idx );
				if ( lk_Storage == null )
				{
					lk_Storage = new k_DataRecord( ak_Schema.TableName, ai_Idx, ak_Schema, lk_Obj.mk_EnumType, true ); 
					lk_Storage.Select( ak_DataReader, true, ak_ReaderFields );
				}
				else
					lk_Storage.Select(ak_DataReader, false, ak_ReaderFields);

				lk_Obj.mk_Storage = lk_Storage;
			}

			return lk_Obj;
		}

		public static T Load<T>(int ai_Idx, k_TableSchema ak_Schema, SqlDataReader ak_DataReader, params Enum[] ak_ReaderFields) where T : k_RowBase,new()
		{
			// Enum field identifiers are converted to their integer values and passed to the int[]
			// overload.
			return Load<T>( ai_Idx, ak_Schema, ak_DataReader, IListExt.ToInt32Array( ak_ReaderFields ) );
		}
		#endregion

		public k_RowBase(string as_TableName, Type ak_EnumType)
		{
			this.ms_TableName = as_TableName; 
			this.mk_EnumType = ak_EnumType;
		}
		
		#region Public interface

		/// <summary>
		/// Vrátí úložiště schematu, se kterým tento objekt spolupracuje,
		/// předpoklad - celá tabulka je na jednom schematu
		/// </summary>
		public k_TableSchema GetStorageSchema()
		{
			return mk_Storage.Schema;
		}

		/// <summary>
		/// Načte prázdný záznam
		///  - nový objekt může být uložen do databáze pomocí Insert
		/// </summary>
		public void New()
		{
			// The new record is not yet in the schema cache. It has no key until Insert.
			mk_Storage = new k_DataRecord( ms_TableName, mk_EnumType );
		}
		
		/// <summary>
		/// Načte existující záznam, operace je kontrolována kvůli performanci,
		///  pokud záznam neexistuje, vyhazuje kivou vyjímku RecordNotFoundException
		/// </summary>
		public void Select( int ai_Idx )
		{ Select( ai_Idx, false ); }

		public void Select( int ai_Idx, bool ab_Reload )
		{
			// One schema per table name from k_SchemaCache. Locking it serialises cache lookup and
			// insertion for the whole table.
			k_TableSchema lk_Cache = k_SchemaCache.GetSchema( ms_TableName );
			lock ( lk_Cache )
			{
				// A reload ignores any cached record and always builds a fresh one. The fresh
				// record then replaces the cached entry for the key.
				if ( ab_Reload )		// Pouzije se pouze pro optimalizaci references
					mk_Storage = null;
				else
					mk_Storage = lk_Cache.GetRecord( ai_Idx );

				if( mk_Storage == null )
				{
					// Per the method summary, a missing row surfaces here as
					// k_RecordNotFoundException. TrySelect depends on that exact exception type.
					mk_Storage = new k_DataRecord( ms_TableName, ai_Idx, lk_Cache, mk_EnumType, false );
					// AddRecord does nothing when caching is off or the cache is full, so the
					// record stays private to this object.
					lk_Cache.AddRecord( mk_Storage );
				}
			}
		}

		public bool TrySelect( int ai_Idx )
		{ return TrySelect( ai_Idx, false ); }

		public bool TrySelect( int ai_Idx, bool ab_Reload )
		{
			try 
			{
				Select( ai_Idx, ab_Reload );
			}
			catch( k_RecordNotFoundException )
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Wrapping methods for k_DataRecord

		#region Conditional set

		public bool CmpNSet( int ai_Field, object ak_Value )
		{
			return mk_Storage.CmpNSet( ai_Field, ak_Value );
		}

		public bool CmpNSet( Enum ae_Field, object ak_Value )
		{
			return mk_Storage.CmpNSet( ae_Field, ak_Value );
		}

		#endregion

		#region IsNull Set

		public void SetDBNull( int ai_Field )
		{
			mk_Storage.SetDBNull( ai_Field );
		}

		public void SetDBNull( Enum ae_Field )
		{
			mk_Storage.SetDBNull( ae_Field );
		}
		
		public bool IsDBNull( int ai_Field )
		{
			return mk_Storage.IsNull( ai_Field );
		}

		public bool IsDBNull( Enum ae_Field )
		{
			return mk_Storage.IsNull( ae_Field );
		}

		#endregion

		public bool Select()
		{
			// An empty field list is passed to k_DataRecord.Select.
			return mk_Storage.Select( new int[0] );
		}

		public bool Select( params Enum[] ak_Fields )
		{
			return mk_Storage.Select( ak_Fields );
		}

		public bool HasAnyChanged
		{
			get { return mk_Storage.HasAnyChanged; }
		}

		public bool IsChanged( int ai_Field )
		{
			return mk_Storage.IsChanged( ai_Field );
		}

		public bool IsChanged( Enum ae_Field )
		{
			return mk_Storage.IsChanged( ae_Field );
		}

		public bool AreAllChanged( params Enum[] ak_Fields )
		{
			return mk_Storage.AreAllChanged( ak_Fields );
		}

		public bool IsAnyChanged( params Enum[] ak_Fields )
		{
			return mk_Storage.IsAnyChanged( ak_Fields );
		}

		/// <summary>
		/// Aktualizuje záznam podle zbájící reprezentace interního místa
		/// </summary>
		public bool Update()
		{
			return mk_Storage.Update();
		}

		/// <summary>
		/// Smaže záznam podle zbájící reprezentace interního místa
		/// </summary>
		public virtual bool Delete()
		{
			return mk_Storage.Delete();
		}

		/// <summary>
		/// Vloží novou položku do databáze a aktualizuje objekt
		/// </summary>
		public bool Insert()
		{
			return mk_Storage.Insert();
		}
		#endregion

		protected void FireChanged( e_ChangeType ae_Type )
		{
			// Goes through the transaction manager, not straight to observers, so the notification
			// is tied to the current transaction.
			k_TransactionManager.Instance.RecordChanged( ae_Type, mk_Storage );
		}

		public override bool Equals(object ak_RowBaseObj)
		{
			if ( object.ReferenceEquals( this, ak_RowBaseObj ) )
				return true;

			k_RowBase lk_Row = ak_RowBaseObj as k_RowBase;
			if( lk_Row == null )
				return false;

			// Two row objects are equal when they hold equal k_DataRecord storage. Rows sharing
			// one cached record are therefore equal even across subclasses. Both sides throw if
			// storage is still null.
			return object.Equals( mk_Storage, lk_Row.mk_Storage );
		}

		public override int GetHashCode()
		{
			return mk_Storage.GetHashCode();
		}
	}
}
