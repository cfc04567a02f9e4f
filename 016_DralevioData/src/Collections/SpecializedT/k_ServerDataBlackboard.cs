/*
 * Keeps blackboard items in two database tables: the key table turns each full key into an integer
 * index, and the value table holds one row per id and key index. Reads build a SELECT over a join
 * of the two tables, filtered by ids and a key pattern, and Query deserializes each row and strips
 * the board's prefix. Writes serialize and optionally compress the value, then try an UPDATE
 * before an INSERT. Removals build DELETE commands that Execute runs and disposes. Each command
 * runs on a connection opened from the key table for that call alone, and the applied version and
 * change tracking share the same value table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common;
using Dralevio.Common.Serialization;

namespace Dralevio.Data.Collections.SpecializedT
{
	/// <summary>
	/// A blackboard stored in a database: keys in the key table (Idx, [Key]), values in the value
	/// table (Id, Key_Idx, Value, ValueType, ExpirationDate, Version), one board per Id and key
	/// prefix. Values are serialized by the serializer factory and, when given, compressed
	/// (ValueType 1; 0 plain; 255 marks a removed entry of a tracked board). Version is a
	/// row version the database keeps; the version a board has applied is the value of the
	/// empty key (Key_Idx -1). Id -1 is the board of all ids (IMultiBlackboard).
	/// </summary>
	public class k_ServerDataBlackboard : IBlackboard, IMultiBlackboard
	{
		/// <summary>
		/// Marks a removal row. SelectText filters these rows with the literal 255 and
		/// TryGetChanges replaces that exact text, so all three must change together.
		/// </summary>
		protected const byte RemovedValueType = 255;

		/// <summary>
		/// Maps full keys, prefix included, to their integer Idx and supplies every connection this
		/// class opens.
		/// </summary>
		protected readonly k_ServerDataBlackboardKeys mk_KeyIndexTable;
		private readonly ISerializerFactory mk_SerializerFactory;
		/// <summary>
		/// Optional. When null, values are stored uncompressed with ValueType 0.
		/// </summary>
		private readonly Func<byte[], byte[]> mk_CompressFunc;
		/// <summary>
		/// Only applied to rows with ValueType 1. When null, such bytes go to the serializer as
		/// they are.
		/// </summary>
		private readonly Func<byte[], byte[]> mk_DecompressFunc;
		/// <summary>
		/// Prepended to every key before it reaches the key table and stripped from keys read back.
		/// It is never null after construction.
		/// </summary>
		private readonly string ms_KeyPrefix;

		/// <summary>
		/// Id of this board's rows. With -1, IdFilter drops the id condition when no ids are given,
		/// so reads span every id.
		/// </summary>
		public readonly int Id;
		/// <summary>
		/// Concatenated directly into every SQL statement built here.
		/// </summary>
		public readonly string TableName;

		#region Construction

		/// <summary>
		/// Throws on a null key table or serializer factory and on a null or empty value table
		/// name. A null prefix becomes empty, and null compress or decompress functions leave
		/// values uncompressed.
		/// </summary>
		internal k_ServerDataBlackboard(k_ServerDataBlackboardKeys ak_KeyIndexTable, string as_ValueTableName,
				int ai_Id, string as_KeyPrefix, ISerializerFactory ak_SerializerFactory,
				Func<byte[], byte[]> ak_CompressFunc, Func<byte[], byte[]> ak_DecompressFunc)
		{
			if (ak_KeyIndexTable == null) { throw new ArgumentNullException("ak_KeyIndexTable"); }
			if (string.IsNullOrEmpty(as_ValueTableName)) { throw new ArgumentNullException("as_ValueTableName"); }
			if (ak_SerializerFactory == null) { throw new ArgumentNullException("ak_SerializerFactory"); }
			mk_KeyIndexTable = ak_KeyIndexTable;
			TableName = as_ValueTableName;
			Id = ai_Id;
			ms_KeyPrefix = as_KeyPrefix ?? string.Empty;
			mk_SerializerFactory = ak_SerializerFactory;
			mk_CompressFunc = ak_CompressFunc;
			mk_DecompressFunc = ak_DecompressFunc;
		}

		/// <summary>
		/// Builds its own key table from the provider and connection string and stores values
		/// uncompressed.
		/// </summary>
		public k_ServerDataBlackboard(DbProviderFactory ak_ProviderFactory, string as_ConnectionString,
				string as_KeyTableName, string as_ValueTableName, int ai_Id, string as_KeyPrefix,
				ISerializerFactory ak_SerializerFactory)
			: this(new k_ServerDataBlackboardKeys(ak_ProviderFactory, as_ConnectionString, as_KeyTableName),
				as_ValueTableName, ai_Id, as_KeyPrefix, ak_SerializerFactory, null, null)
		{
		}

		/// <summary>
		/// Uses the default key table, the value table "tblBlackboardValue" and the binary
		/// formatter serializer.
		/// </summary>
		public k_ServerDataBlackboard(DbProviderFactory ak_ProviderFactory, string as_ConnectionString, int ai_Id, string as_KeyPrefix)
			: this(ak_ProviderFactory, as_ConnectionString, k_ServerDataBlackboardKeys.DefaultTableName, "tblBlackboardValue",
				ai_Id, as_KeyPrefix, k_SerializerFactory<k_FormatterBinarySerializer>.Instance)
		{
		}

		#endregion

		/// <summary>
		/// Every command here is created from the key table's provider.
		/// </summary>
		public DbProviderFactory ProviderFactory { get { return mk_KeyIndexTable.ProviderFactory; } }

		#region Helpers

		/// <summary>
		/// Turns a search pattern ('*' is any text) relative to the board into a pattern of whole
		/// keys: usesLike when it has a wildcard (then '%', '_', '[' and '/' are escaped with '/'
		/// for LIKE ... ESCAPE '/'), isExact when it matches every key, so no filter is needed.
		/// </summary>
		protected string ConvertSearchPattern(string as_Pattern, out bool ab_UsesLike, out bool ab_IsExact)
		{
			// The prefix is always prepended, so a null or empty pattern with prefix "a." becomes
			// "a.*".
			string ls_Pattern = ms_KeyPrefix + (string.IsNullOrEmpty(as_Pattern) ? "*" : as_Pattern);
			ab_UsesLike = ls_Pattern.IndexOf('*') >= 0;
			// True only with an empty prefix and a pattern of "*" or none. Any prefix makes a
			// filter necessary.
			ab_IsExact = ls_Pattern == "*";
			if (!ab_UsesLike)
				return ls_Pattern;
			// The escape character is doubled first so the escapes added after it are not doubled
			// again. For example, "a_b*" becomes "a/_b%".
			return ls_Pattern.Replace("/", "//").Replace("%", "/%").Replace("_", "/_").Replace("[", "/[").Replace('*', '%');
		}

		private string KeyFilter(DbCommand ak_Command, string as_Pattern)
		{
			bool lb_UsesLike, lb_IsExact;
			string ls_Pattern = ConvertSearchPattern(as_Pattern, out lb_UsesLike, out lb_IsExact);
			if (lb_IsExact)
				return string.Empty;
			ak_Command.AddParameter("@Key", ls_Pattern);
			return lb_UsesLike ? " AND k.[Key] LIKE @Key ESCAPE '/'" : " AND k.[Key] = @Key";
		}

		private string IdFilter(DbCommand ak_Command, IEnumerable<int> ak_Ids)
		{
			// With no ids given, a board of Id -1 reads every id and any other board reads its own
			// Id. Ids that are given always filter, even for Id -1.
			if (ak_Ids == null && Id == -1)
				return string.Empty;
			return " AND v.Id IN (" + IdParameters(ak_Command, ak_Ids ?? new[] { Id }) + ")";
		}

		/// <summary>
		/// The ids as parameters @Id0, @Id1, ... of the command, their names joined by commas.
		/// </summary>
		private static string IdParameters(DbCommand ak_Command, IEnumerable<int> ak_Ids)
		{
			var lk_Names = new List<string>();
			foreach (int li_Id in ak_Ids)
			{
				// Names follow the list count, so three ids give "@Id0,@Id1,@Id2". An empty
				// sequence gives an empty string, which is why the multi-id callers check Any
				// first.
				lk_Names.Add("@Id" + lk_Names.Count.ToString(NumberFormatInfo.InvariantInfo));
				ak_Command.AddParameter(lk_Names[lk_Names.Count - 1], li_Id);
			}
			return string.Join(",", lk_Names);
		}

		private string SelectText(string as_Where)
		{
			// Removal marks are hidden here. TryGetChanges swaps out this exact condition to see
			// them.
			return "SELECT v.Id, k.[Key], v.Value, v.ValueType, v.ExpirationDate, v.Version FROM " + TableName + " v INNER JOIN " +
				mk_KeyIndexTable.TableName + " k ON v.Key_Idx = k.Idx WHERE v.ValueType <> 255" + as_Where;
		}

		private int Execute(DbCommand ak_Command)
		{
			// A null command means nothing to delete. It gives 0 without opening a connection.
			if (ak_Command == null)
				return 0;
			using (DbConnection lk_Connection = mk_KeyIndexTable.OpenConnection())
			using (ak_Command)
			{
				ak_Command.Connection = lk_Connection;
				return ak_Command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Rows as (Id, key relative to the prefix, item, version); keys outside the prefix are
		/// skipped.
		/// </summary>
		private List<Tuple<int, string, r_Expirable?, long>> Query(DbCommand ak_Command)
		{
			var lk_Result = new List<Tuple<int, string, r_Expirable?, long>>();
			using (DbConnection lk_Connection = mk_KeyIndexTable.OpenConnection())
			using (ak_Command)
			{
				ak_Command.Connection = lk_Connection;
				using (DbDataReader lk_Reader = ak_Command.ExecuteReader())
				{
					while (lk_Reader.Read())
					{
						// A NULL key is read as an empty string.
						string ls_Key = lk_Reader.IsDBNull(1) ? string.Empty : lk_Reader.GetString(1);
						// A row whose key lies outside the prefix is dropped rather than returned
						// with a wrongly cut key.
						if (!ls_Key.StartsWith(ms_KeyPrefix, StringComparison.Ordinal))
							continue;
						r_Expirable? lr_Item = null;
						// Removal marks keep a null item so that TryGetChanges can report
						// deletions. Other rows are deserialized according to their value type.
						if (Convert.ToInt32(lk_Reader.GetValue(3)) != RemovedValueType)
							lr_Item = new r_Expirable(Deserialize(lk_Reader.GetValue(2), Convert.ToInt32(lk_Reader.GetValue(3))), Convert.ToDateTime(lk_Reader.GetValue(4)));
						// Item1 is the id, Item2 the key without prefix, Item3 the item or null,
						// and Item4 the version.
						lk_Result.Add(Tuple.Create(Convert.ToInt32(lk_Reader.GetValue(0)), ls_Key.Substring(ms_KeyPrefix.Length), lr_Item, ToVersion(lk_Reader.GetValue(5))));
					}
				}
			}
			return lk_Result;
		}

		/// <summary>
		/// A number, or the 8 bytes of SQL Server's rowversion (big-endian).
		/// </summary>
		private static long ToVersion(object ak_Value)
		{
			byte[] lk_Bytes = ak_Value as byte[];
			if (lk_Bytes == null)
				return ak_Value is DBNull ? 0 : Convert.ToInt64(ak_Value);
			// Shifts each byte in from the right, so {0,0,0,0,0,0,1,2} gives 0x0102 = 258.
			return lk_Bytes.Aggregate(0L, (al_Sum, ab_Byte) => (al_Sum << 8) | ab_Byte);
		}

		private object Deserialize(object ak_Data, int ai_ValueType)
		{
			byte[] lk_Bytes = ak_Data as byte[];
			// A NULL column, or data that is not binary, gives a null value.
			if (lk_Bytes == null)
				return null;
			// ValueType 0, and ValueType 1 with no decompress function, pass the bytes straight to
			// the serializer.
			if (ai_ValueType == 1 && mk_DecompressFunc != null)
				lk_Bytes = mk_DecompressFunc(lk_Bytes);
			return mk_SerializerFactory.Create().Deserialize(lk_Bytes);
		}

		private void Write(int ai_Id, int ai_KeyIdx, r_Expirable ar_Item)
		{
			// A null value is stored as NULL with ValueType 0 and is never compressed.
			byte[] lk_Bytes = ar_Item.Value == null ? null : mk_SerializerFactory.Create().Serialize(ar_Item.Value);
			byte lb_Type = 0;
			if (lk_Bytes != null && mk_CompressFunc != null)
			{
				lk_Bytes = mk_CompressFunc(lk_Bytes);
				lb_Type = 1;
			}
			using (DbConnection lk_Connection = mk_KeyIndexTable.OpenConnection())
			{
				// The UPDATE runs first, and the INSERT runs only when it touched no row. An
				// existing (Id, Key_Idx) row, a removal mark included, is therefore overwritten in
				// place with the new ValueType. Version is not set here.
				foreach (string ls_Sql in new[] {
					"UPDATE " + TableName + " SET Value = @Value, ValueType = @ValueType, ExpirationDate = @ExpirationDate WHERE Id = @Id AND Key_Idx = @Key_Idx",
					"INSERT INTO " + TableName + " (Id, Key_Idx, Value, ValueType, ExpirationDate) VALUES (@Id, @Key_Idx, @Value, @ValueType, @ExpirationDate)" })
				{
					using (DbCommand lk_Command = lk_Connection.CreateCommand(ls_Sql))
					{
						lk_Command.AddParameter("@Value", lk_Bytes);
						lk_Command.AddParameter("@ValueType", lb_Type);
						lk_Command.AddParameter("@ExpirationDate", ar_Item.ExpirationTime);
						lk_Command.AddParameter("@Id", ai_Id);
						lk_Command.AddParameter("@Key_Idx", ai_KeyIdx);
						// Stops after the first statement that affects a row.
						if (lk_Command.ExecuteNonQuery() > 0)
							return;
					}
				}
			}
		}

		private List<Tuple<int, string, r_Expirable?, long>> Find(string as_KeySearchPattern, IEnumerable<int> ak_Ids, string as_Where)
		{
			DbCommand lk_Command = ProviderFactory.CreateCommand();
			// The id and key filters both add their parameters to this command before its text is
			// set, and as_Where goes last.
			lk_Command.CommandText = SelectText(IdFilter(lk_Command, ak_Ids) + KeyFilter(lk_Command, as_KeySearchPattern) + as_Where);
			return Query(lk_Command);
		}

		private static IEnumerable<KeyValuePair<string, r_Expirable>> Pairs(IEnumerable<Tuple<int, string, r_Expirable?, long>> ak_Rows)
		{
			// Drops removal marks and materializes the rows into a list.
			return ak_Rows.Where(ak_Row => ak_Row.Item3.HasValue).Select(ak_Row => new KeyValuePair<string, r_Expirable>(ak_Row.Item2, ak_Row.Item3.Value)).ToList();
		}

		#endregion

		#region Commands of removal

		/// <summary>
		/// Expects the full key, prefix included. It returns null when the key has no index, and
		/// Execute turns that into 0.
		/// </summary>
		protected virtual DbCommand CreateDeleteCommand(string as_Key)
		{
			int li_KeyIdx;
			if (!mk_KeyIndexTable.TryGet(as_Key, out li_KeyIdx))
				return null;
			// Deletes the row outright rather than writing a removal mark.
			DbCommand lk_Command = ProviderFactory.CreateCommand("DELETE FROM " + TableName + " WHERE Key_Idx = @Key_Idx AND Id = @Id");
			lk_Command.AddParameter("@Key_Idx", li_KeyIdx);
			lk_Command.AddParameter("@Id", Id);
			return lk_Command;
		}

		protected virtual DbCommand CreateDeleteAllCommand(string as_KeySearchPattern)
		{
			// Passing the board's own Id always adds an id filter, so a board of Id -1 deletes
			// only rows with Id -1, unlike its reads.
			return CreateDeleteWhere(new[] { Id }, as_KeySearchPattern, null);
		}

		protected virtual DbCommand CreateDeleteMultipleCommand(IEnumerable<int> ak_Ids, string as_Key)
		{
			int li_KeyIdx;
			// Returns null when the key has no index or the id list is empty.
			if (!mk_KeyIndexTable.TryGet(as_Key, out li_KeyIdx) || !ak_Ids.Any())
				return null;
			DbCommand lk_Command = ProviderFactory.CreateCommand();
			lk_Command.CommandText = "DELETE FROM " + TableName + " WHERE Key_Idx = @Key_Idx AND Id IN (" + IdParameters(lk_Command, ak_Ids) + ")";
			lk_Command.AddParameter("@Key_Idx", li_KeyIdx);
			return lk_Command;
		}

		protected virtual DbCommand CreateDeleteAllMultipleCommand(IEnumerable<int> ak_Ids, string as_KeySearchPattern)
		{
			// An empty id list gives null, so nothing runs instead of an "IN ()".
			return ak_Ids.Any() ? CreateDeleteWhere(ak_Ids, as_KeySearchPattern, null) : null;
		}

		protected virtual DbCommand CreateDeleteExpiredCommand(string as_KeySearchPattern)
		{
			return CreateDeleteWhere(new[] { Id }, as_KeySearchPattern, " AND v.ExpirationDate < @MaxExpirationDate");
		}

		private DbCommand CreateDeleteWhere(IEnumerable<int> ak_Ids, string as_KeySearchPattern, string as_Where)
		{
			DbCommand lk_Command = ProviderFactory.CreateCommand();
			// The filters name the aliases v and k, so the delete uses a correlated EXISTS that
			// matches each target row to itself by Id and Key_Idx and joins the key table. Removal
			// marks are not excluded here, unlike in SelectText.
			lk_Command.CommandText = "DELETE FROM " + TableName + " WHERE EXISTS (SELECT 1 FROM " + TableName + " v INNER JOIN " +
				mk_KeyIndexTable.TableName + " k ON v.Key_Idx = k.Idx WHERE v.Id = " + TableName + ".Id AND v.Key_Idx = " + TableName + ".Key_Idx" +
				IdFilter(lk_Command, ak_Ids) + KeyFilter(lk_Command, as_KeySearchPattern) + as_Where + ")";
			// Only the expiry delete passes a where clause, and only it uses @MaxExpirationDate.
			// The cutoff is the current UTC time.
			if (as_Where != null)
				lk_Command.AddParameter("@MaxExpirationDate", DateTime.UtcNow);
			return lk_Command;
		}

		#endregion

		#region IDictionary

		public r_Expirable this[string as_Key]
		{
			get
			{
				r_Expirable lr_Item;
				// Throws with the key relative to the prefix.
				if (!TryGetValue(as_Key, out lr_Item))
					throw new KeyNotFoundException(as_Key);
				return lr_Item;
			}
			set { Set(as_Key, value); }
		}

		public void Set(string as_Key, r_Expirable ar_Item)
		{
			// Gets or creates the key's index through Ensure, then upserts the row for this Id.
			Write(Id, mk_KeyIndexTable.Ensure(ms_KeyPrefix + as_Key), ar_Item);
		}

		public bool TryGetValue(string as_Key, out r_Expirable ar_Item)
		{
			int li_KeyIdx;
			ar_Item = default(r_Expirable);
			// A key with no index can't have a row, so no value query runs.
			if (!mk_KeyIndexTable.TryGet(ms_KeyPrefix + as_Key, out li_KeyIdx))
				return false;
			DbCommand lk_Command = ProviderFactory.CreateCommand(SelectText(" AND v.Id = @Id AND v.Key_Idx = @Key_Idx"));
			lk_Command.AddParameter("@Id", Id);
			lk_Command.AddParameter("@Key_Idx", li_KeyIdx);
			// Removal marks come back with no item and count as missing.
			var lk_Row = Query(lk_Command).FirstOrDefault(ak_Row => ak_Row.Item3.HasValue);
			if (lk_Row == null)
				return false;
			ar_Item = lk_Row.Item3.Value;
			return true;
		}

		public bool ContainsKey(string as_Key)
		{
			r_Expirable lr_Item;
			return TryGetValue(as_Key, out lr_Item);
		}

		public void Add(string as_Key, r_Expirable ar_Item)
		{
			// The duplicate check is a separate read before the write.
			if (ContainsKey(as_Key))
				throw new ArgumentException("Duplicate key");
			Set(as_Key, ar_Item);
		}

		public bool Remove(string as_Key)
		{
			// Returns true only when a row was actually deleted.
			return Execute(CreateDeleteCommand(ms_KeyPrefix + as_Key)) > 0;
		}

		/// <summary>
		/// Keys, Values and Count each query the whole board again. FindAll leaves out the
		/// applied-version row.
		/// </summary>
		public ICollection<string> Keys { get { return FindAll(null).Select(ak_Pair => ak_Pair.Key).ToList(); } }
		public ICollection<r_Expirable> Values { get { return FindAll(null).Select(ak_Pair => ak_Pair.Value).ToList(); } }
		public int Count { get { return FindAll(null).Count(); } }
		public bool IsReadOnly { get { return false; } }
		public void Add(KeyValuePair<string, r_Expirable> ak_Pair) { Add(ak_Pair.Key, ak_Pair.Value); }
		/// <summary>
		/// Deletes this Id's rows whose keys start with the prefix.
		/// </summary>
		public void Clear() { RemoveAll(null); }

		public bool Contains(KeyValuePair<string, r_Expirable> ak_Pair)
		{
			r_Expirable lr_Item;
			// Compares the two items with object.Equals.
			return TryGetValue(ak_Pair.Key, out lr_Item) && object.Equals(lr_Item, ak_Pair.Value);
		}

		public bool Remove(KeyValuePair<string, r_Expirable> ak_Pair)
		{
			return Contains(ak_Pair) && Remove(ak_Pair.Key);
		}

		public void CopyTo(KeyValuePair<string, r_Expirable>[] ak_Array, int ai_Index)
		{
			FindAll(null).ToList().CopyTo(ak_Array, ai_Index);
		}

		public IEnumerator<KeyValuePair<string, r_Expirable>> GetEnumerator()
		{
			return FindAll(null).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IBlackboard

		public string GetPrefix()
		{
			return ms_KeyPrefix;
		}

		public IEnumerable<KeyValuePair<string, r_Expirable>> FindAll(string as_KeySearchPattern)
		{
			// The Key_Idx -1 condition keeps the applied-version row out of the results.
			return Pairs(Find(as_KeySearchPattern, null, " AND v.Key_Idx <> -1"));
		}

		public int RemoveAll(string as_KeySearchPattern)
		{
			return Execute(CreateDeleteAllCommand(as_KeySearchPattern));
		}

		public IEnumerable<KeyValuePair<string, r_Expirable>> FindExpired()
		{
			DbCommand lk_Command = ProviderFactory.CreateCommand();
			// Compares expiration dates with the current UTC time. Removal marks are already
			// excluded by SelectText.
			lk_Command.CommandText = SelectText(IdFilter(lk_Command, null) + KeyFilter(lk_Command, null) + " AND v.ExpirationDate < @MaxExpirationDate");
			lk_Command.AddParameter("@MaxExpirationDate", DateTime.UtcNow);
			return Pairs(Query(lk_Command));
		}

		public int RemoveExpired()
		{
			// Deletes only this Id's expired rows, because CreateDeleteExpiredCommand passes the
			// Id explicitly.
			return Execute(CreateDeleteExpiredCommand(null));
		}

		public bool TryGetAppliedVersion(out long al_Version)
		{
			// Reads the key -1 row directly, without a join, so it needs no entry in the key
			// table.
			DbCommand lk_Command = ProviderFactory.CreateCommand("SELECT Value FROM " + TableName + " WHERE Id = @Id AND Key_Idx = -1");
			lk_Command.AddParameter("@Id", Id);
			using (DbConnection lk_Connection = mk_KeyIndexTable.OpenConnection())
			using (lk_Command)
			{
				lk_Command.Connection = lk_Connection;
				// Read as plain data. No row, or a value that isn't a long, reports false with
				// version 0.
				object lk_Value = Deserialize(lk_Command.ExecuteScalar(), 0);
				al_Version = lk_Value is long ? (long)lk_Value : 0;
				return lk_Value is long;
			}
		}

		/// <summary>
		/// Sets and removes the changed items, then keeps the version as applied.
		/// </summary>
		public void ApplyChanges(long al_Version, IEnumerable<KeyValuePair<string, r_Expirable>> ak_ChangedPairs)
		{
			foreach (KeyValuePair<string, r_Expirable> lk_Pair in ak_ChangedPairs)
			{
				// An item whose value is null means removal, and Remove deletes the row.
				if (lk_Pair.Value.Value == null)
					Remove(lk_Pair.Key);
				else
					Set(lk_Pair.Key, lk_Pair.Value);
			}
			// Written after every change, so the stored version advances only when all of them
			// were applied. If a change throws, the old version stays.
			Write(Id, -1, new r_Expirable(al_Version));
		}

		public bool RemoveAppliedVersion()
		{
			DbCommand lk_Command = ProviderFactory.CreateCommand("DELETE FROM " + TableName + " WHERE Id = @Id AND Key_Idx = -1");
			lk_Command.AddParameter("@Id", Id);
			// True when the version row existed.
			return Execute(lk_Command) > 0;
		}

		#endregion

		#region ITrackedBlackboard (for k_TrackedServerDataBlackboard)

		/// <summary>
		/// The items changed after the given version, removed ones with a null value, and the
		/// highest version among them; false when nothing changed.
		/// </summary>
		public bool TryGetChanges(long? al_MinVersion, out long al_Version, out IEnumerable<KeyValuePair<string, r_Expirable>> ak_ChangedPairs)
		{
			DbCommand lk_Command = ProviderFactory.CreateCommand();
			// Replacing the 255 condition lets removal marks through so deletions can be reported.
			lk_Command.CommandText = SelectText(IdFilter(lk_Command, null) + KeyFilter(lk_Command, null) + " AND v.Key_Idx <> -1").Replace("v.ValueType <> 255", "1 = 1");
			// The version filter runs in memory after reading all of the board's rows. A null
			// minimum keeps every row.
			var lk_Rows = Query(lk_Command).Where(ak_Row => !al_MinVersion.HasValue || ak_Row.Item4 > al_MinVersion.Value).ToList();
			// With no rows, the given version (or 0) is kept. Rows with versions 5 and 9 after a
			// minimum of 4 give 9.
			al_Version = lk_Rows.Count == 0 ? (al_MinVersion ?? 0) : lk_Rows.Max(ak_Row => ak_Row.Item4);
			// Removal marks become items with a null value, the form ApplyChanges treats as a
			// removal.
			ak_ChangedPairs = lk_Rows.Select(ak_Row => new KeyValuePair<string, r_Expirable>(ak_Row.Item2, ak_Row.Item3 ?? new r_Expirable(null))).ToList();
			return lk_Rows.Count != 0;
		}

		/// <summary>
		/// Drops the marks of removed items up to the version (all for null).
		/// </summary>
		public int RemoveDeletionChanges(long? al_MaxVersion)
		{
			// Reads every row, marks included, then runs one DELETE per mark on its own
			// connection.
			TryGetChanges(null, out long ll_Version, out IEnumerable<KeyValuePair<string, r_Expirable>> lk_All);
			int li_Count = 0;
			foreach (var lk_Pair in lk_All.Where(ak_Pair => ak_Pair.Value.Value == null))
			{
				int li_KeyIdx;
				if (!mk_KeyIndexTable.TryGet(ms_KeyPrefix + lk_Pair.Key, out li_KeyIdx))
					continue;
				// The ValueType 255 condition limits this to marks, and Version <= @Version keeps
				// marks newer than the limit.
				DbCommand lk_Command = ProviderFactory.CreateCommand("DELETE FROM " + TableName + " WHERE Id = @Id AND Key_Idx = @Key_Idx AND ValueType = 255" +
					(al_MaxVersion.HasValue ? " AND Version <= @Version" : string.Empty));
				lk_Command.AddParameter("@Id", Id);
				lk_Command.AddParameter("@Key_Idx", li_KeyIdx);
				if (al_MaxVersion.HasValue)
					lk_Command.AddParameter("@Version", al_MaxVersion.Value);
				li_Count += Execute(lk_Command);
			}
			return li_Count;
		}

		#endregion

		#region IMultiBlackboard

		public IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> GetMultiple(IEnumerable<int> ak_Ids, string as_Key)
		{
			// Strips '*' so the key matches literally, e.g. "a*b" becomes "ab".
			return FindAllMultiple(ak_Ids, as_Key.Replace("*", string.Empty));
		}

		public IEnumerable<KeyValuePair<int, KeyValuePair<string, r_Expirable>>> FindAllMultiple(IEnumerable<int> ak_Ids, string as_KeySearchPattern)
		{
			// An empty id list returns an empty result without any query.
			if (!ak_Ids.Any())
				return Enumerable.Empty<KeyValuePair<int, KeyValuePair<string, r_Expirable>>>();
			// Keeps each row's id alongside its prefix-relative key.
			return Find(as_KeySearchPattern, ak_Ids, " AND v.Key_Idx <> -1").Where(ak_Row => ak_Row.Item3.HasValue)
				.Select(ak_Row => new KeyValuePair<int, KeyValuePair<string, r_Expirable>>(ak_Row.Item1, new KeyValuePair<string, r_Expirable>(ak_Row.Item2, ak_Row.Item3.Value))).ToList();
		}

		public void SetMultiple(IEnumerable<int> ak_Ids, string as_Key, r_Expirable ar_Item)
		{
			// Indexes the key once, then upserts one row per id, each on its own connection.
			int li_KeyIdx = mk_KeyIndexTable.Ensure(ms_KeyPrefix + as_Key);
			foreach (int li_Id in ak_Ids)
				Write(li_Id, li_KeyIdx, ar_Item);
		}

		public int RemoveMultiple(IEnumerable<int> ak_Ids, string as_Key)
		{
			return Execute(CreateDeleteMultipleCommand(ak_Ids, ms_KeyPrefix + as_Key));
		}

		public int RemoveAllMultiple(IEnumerable<int> ak_Ids, string as_KeySearchPattern)
		{
			return Execute(CreateDeleteAllMultipleCommand(ak_Ids, as_KeySearchPattern));
		}

		#endregion

		/// <summary>
		/// Nothing is held between calls, because each call opens and closes its own connection.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
