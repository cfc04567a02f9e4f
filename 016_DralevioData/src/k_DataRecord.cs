using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Dralevio.Data
{
	/// <summary>
	/// Thrown when the record of a key is not in its table.
	/// </summary>
	public class k_RecordNotFoundException : Exception
	{
		public k_RecordNotFoundException(string as_TableName, object ak_Key)
			: base("Record " + ak_Key + " not found in table " + as_TableName)
		{
		}
	}

	/// <summary>
	/// The values of one row of a table with a single int key, by column, with a flag per column
	/// changed since it was read. Fields are numbered by the values of an enum whose names are
	/// the column names (k_TableSchema.GetFieldMap).
	/// </summary>
	public class k_DataRecord
	{
		private readonly string ms_TableName;
		private readonly Type mk_EnumType;
		private readonly k_TableSchema mk_Schema;
		private readonly object[] mk_Values;
		private readonly bool[] mb_Changed;
		private object mk_Key;
		private DateTime mdt_Read;

		/// <summary>
		/// A new record, not in the table until Insert.
		/// </summary>
		public k_DataRecord(string as_TableName, Type ak_EnumType)
			: this(as_TableName, null, k_SchemaCache.GetSchema(as_TableName), ak_EnumType)
		{
		}

		/// <summary>
		/// The record of the key; read from the table now unless ab_FilledByReader tells that the
		/// caller fills it from a reader.
		/// </summary>
		public k_DataRecord(string as_TableName, int ai_Idx, k_TableSchema ak_Schema, Type ak_EnumType, bool ab_FilledByReader)
			: this(as_TableName, ai_Idx, ak_Schema, ak_EnumType)
		{
			if (!ab_FilledByReader && !Select(new int[0]))
				throw new k_RecordNotFoundException(as_TableName, ai_Idx);
		}

		private k_DataRecord(string as_TableName, object ak_Key, k_TableSchema ak_Schema, Type ak_EnumType)
		{
			ms_TableName = as_TableName;
			mk_Key = ak_Key;
			mk_Schema = ak_Schema;
			mk_EnumType = ak_EnumType;
			mk_Values = new object[ak_Schema.Columns.Length];
			mb_Changed = new bool[ak_Schema.Columns.Length];
			for (int i = 0; i < mk_Values.Length; i++)
				mk_Values[i] = DBNull.Value;
			mdt_Read = DateTime.UtcNow;
		}

		public k_TableSchema Schema { get { return mk_Schema; } }
		public string TableName { get { return ms_TableName; } }
		public object _Key { get { return mk_Key; } }
		public TimeSpan Age { get { return DateTime.UtcNow - mdt_Read; } }

		private int Column(int ai_Field)
		{
			int[] lk_Map = mk_Schema.GetFieldMap(mk_EnumType);
			if (ai_Field < 0 || ai_Field >= lk_Map.Length || lk_Map[ai_Field] < 0)
				throw new ArgumentException("Field " + ai_Field + " has no column in " + ms_TableName, "ai_Field");
			return lk_Map[ai_Field];
		}

		private string KeyName { get { return "[" + mk_Schema.Columns[mk_Schema.KeyColumnIndex].ms_Name + "]"; } }

		private string QuotedTable { get { return "[" + ms_TableName.Replace("]", "]]") + "]"; } }

		#region Reading

		/// <summary>
		/// Fills every column of the reader's current row. A refill (ab_Fresh false) keeps the
		/// values changed and not yet saved.
		/// </summary>
		public void Select(SqlDataReader ak_Reader, bool ab_Fresh)
		{
			lock (this)
			{
				for (int i = 0; i < ak_Reader.FieldCount; i++)
				{
					int li_Column = Array.FindIndex(mk_Schema.Columns, ar_Col => string.Equals(ar_Col.ms_Name, ak_Reader.GetName(i), StringComparison.OrdinalIgnoreCase));
					if (li_Column >= 0)
						Fill(li_Column, ak_Reader.GetValue(i), ab_Fresh);
				}
				mdt_Read = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Fills the given fields from the reader's columns in the same order.
		/// </summary>
		public void Select(SqlDataReader ak_Reader, bool ab_Fresh, int[] ak_ReaderFields)
		{
			lock (this)
			{
				for (int i = 0; i < ak_ReaderFields.Length; i++)
					Fill(Column(ak_ReaderFields[i]), ak_Reader.GetValue(i), ab_Fresh);
				mdt_Read = DateTime.UtcNow;
			}
		}

		private void Fill(int ai_Column, object ak_Value, bool ab_Fresh)
		{
			if (ai_Column == mk_Schema.KeyColumnIndex)
				mk_Key = ak_Value;
			if (ab_Fresh || !mb_Changed[ai_Column])
			{
				mk_Values[ai_Column] = ak_Value;
				mb_Changed[ai_Column] = false;
			}
		}

		public bool Select(params Enum[] ak_Fields)
		{
			return Select(IListExt.ToInt32Array(ak_Fields));
		}

		/// <summary>
		/// Reads the given fields (all for none) of the record from the table again; false when
		/// the record is gone.
		/// </summary>
		public bool Select(int[] ak_Fields)
		{
			int[] lk_Columns = ak_Fields.Length == 0 ? Enumerable.Range(0, mk_Values.Length).ToArray() : ak_Fields.Select(Column).ToArray();
			using (k_SqlCon lk_Connection = new k_SqlCon())
			using (SqlCommand lk_Command = lk_Connection.CreateCommand("SELECT " +
				string.Join(", ", lk_Columns.Select(i => "[" + mk_Schema.Columns[i].ms_Name + "]")) +
				" FROM " + QuotedTable + " WHERE " + KeyName + " = @Key"))
			{
				lk_Command.Parameters.AddWithValue("@Key", mk_Key);
				using (SqlDataReader lk_Reader = lk_Command.ExecuteReader(CommandBehavior.SingleRow))
				{
					if (!lk_Reader.Read())
						return false;
					lock (this)
					{
						for (int i = 0; i < lk_Columns.Length; i++)
							Fill(lk_Columns[i], lk_Reader.GetValue(i), true);
						mdt_Read = DateTime.UtcNow;
					}
					return true;
				}
			}
		}

		#endregion

		#region Values

		/// <summary>
		/// Sets the field when the value differs; true when it was set.
		/// </summary>
		public bool CmpNSet(int ai_Field, object ak_Value)
		{
			int li_Column = Column(ai_Field);
			object lk_Value = ak_Value ?? DBNull.Value;
			lock (this)
			{
				if (object.Equals(mk_Values[li_Column], lk_Value))
					return false;
				mk_Values[li_Column] = lk_Value;
				mb_Changed[li_Column] = true;
				return true;
			}
		}

		public bool CmpNSet(Enum ae_Field, object ak_Value) { return CmpNSet(Convert.ToInt32(ae_Field), ak_Value); }
		public void SetDBNull(int ai_Field) { CmpNSet(ai_Field, DBNull.Value); }
		public void SetDBNull(Enum ae_Field) { SetDBNull(Convert.ToInt32(ae_Field)); }
		public bool IsNull(int ai_Field) { return mk_Values[Column(ai_Field)] is DBNull; }
		public bool IsNull(Enum ae_Field) { return IsNull(Convert.ToInt32(ae_Field)); }
		public object this[int ai_Field] { get { return mk_Values[Column(ai_Field)]; } }
		public bool IsChanged(int ai_Field) { return mb_Changed[Column(ai_Field)]; }
		public bool IsChanged(Enum ae_Field) { return IsChanged(Convert.ToInt32(ae_Field)); }
		public bool AreAllChanged(params Enum[] ak_Fields) { return ak_Fields.All(IsChanged); }
		public bool IsAnyChanged(params Enum[] ak_Fields) { return ak_Fields.Any(IsChanged); }
		public bool HasAnyChanged { get { return mb_Changed.Any(lb_Changed => lb_Changed); } }

		#endregion

		#region Writing

		private int[] ChangedColumns()
		{
			return Enumerable.Range(0, mb_Changed.Length).Where(i => mb_Changed[i] && i != mk_Schema.KeyColumnIndex).ToArray();
		}

		/// <summary>
		/// Adds the record to the table with its changed fields and takes the key the table gives
		/// it.
		/// </summary>
		public bool Insert()
		{
			int[] lk_Columns = ChangedColumns();
			StringBuilder lk_Sql = new StringBuilder("INSERT INTO " + QuotedTable);
			lk_Sql.Append(lk_Columns.Length == 0 ? " DEFAULT VALUES" :
				" (" + string.Join(", ", lk_Columns.Select(i => "[" + mk_Schema.Columns[i].ms_Name + "]")) + ") VALUES (" +
				string.Join(", ", lk_Columns.Select(i => "@P" + i)) + ")");
			lk_Sql.Append("; SELECT CAST(SCOPE_IDENTITY() AS int)");
			using (k_SqlCon lk_Connection = new k_SqlCon())
			using (SqlCommand lk_Command = lk_Connection.CreateCommand(lk_Sql.ToString()))
			{
				foreach (int i in lk_Columns)
					lk_Command.Parameters.AddWithValue("@P" + i, mk_Values[i]);
				object lk_Key = lk_Command.ExecuteScalar();
				if (lk_Key == null || lk_Key is DBNull)
					return false;
				mk_Key = lk_Key;
				mk_Values[mk_Schema.KeyColumnIndex] = lk_Key;
			}
			Array.Clear(mb_Changed, 0, mb_Changed.Length);
			mk_Schema.AddRecord(this);
			k_TransactionManager.Instance.RecordChanged(e_ChangeType.RecordInserted, this);
			return true;
		}

		/// <summary>
		/// Writes the changed fields; false when the record is gone or nothing changed.
		/// </summary>
		public bool Update()
		{
			int[] lk_Columns = ChangedColumns();
			if (lk_Columns.Length == 0)
				return false;
			using (k_SqlCon lk_Connection = new k_SqlCon())
			using (SqlCommand lk_Command = lk_Connection.CreateCommand("UPDATE " + QuotedTable + " SET " +
				string.Join(", ", lk_Columns.Select(i => "[" + mk_Schema.Columns[i].ms_Name + "] = @P" + i)) +
				" WHERE " + KeyName + " = @Key"))
			{
				foreach (int i in lk_Columns)
					lk_Command.Parameters.AddWithValue("@P" + i, mk_Values[i]);
				lk_Command.Parameters.AddWithValue("@Key", mk_Key);
				if (lk_Command.ExecuteNonQuery() == 0)
					return false;
			}
			foreach (int i in lk_Columns)
				mb_Changed[i] = false;
			k_TransactionManager.Instance.RecordChanged(e_ChangeType.RecordChanged, this);
			return true;
		}

		public bool Delete()
		{
			using (k_SqlCon lk_Connection = new k_SqlCon())
			using (SqlCommand lk_Command = lk_Connection.CreateCommand("DELETE FROM " + QuotedTable + " WHERE " + KeyName + " = @Key"))
			{
				lk_Command.Parameters.AddWithValue("@Key", mk_Key);
				if (lk_Command.ExecuteNonQuery() == 0)
					return false;
			}
			mk_Schema.DeleteRecord(mk_Key);
			k_TransactionManager.Instance.RecordChanged(e_ChangeType.RecordDeleted, this);
			return true;
		}

		#endregion
	}
}
