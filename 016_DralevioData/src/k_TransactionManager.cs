using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;

namespace Dralevio.Data
{
	/// <summary>
	/// One SQL Server connection and transaction per thread, shared by nested k_SqlCon and
	/// k_SqlTransaction scopes. The connection closes when the last scope closes; the transaction
	/// commits when the outermost scope commits and every inner one did. Record changes made
	/// inside a transaction are announced when it commits.
	/// </summary>
	public class k_TransactionManager
	{
		public static readonly k_TransactionManager Instance = new k_TransactionManager();

		/// <summary>
		/// Read from the connection string "Dralevio.Data" of the application's configuration.
		/// </summary>
		public string ConnectionString;

		[ThreadStatic] private static SqlConnection mk_Connection;
		[ThreadStatic] private static int mi_ConnectionCount;
		[ThreadStatic] private static SqlTransaction mk_Transaction;
		[ThreadStatic] private static int mi_TransactionDepth;
		[ThreadStatic] private static bool mb_RollbackOnly;
		[ThreadStatic] private static List<KeyValuePair<e_ChangeType, k_DataRecord>> mk_Changes;

		protected k_TransactionManager()
		{
			ConnectionStringSettings lk_Settings = ConfigurationManager.ConnectionStrings["Dralevio.Data"];
			ConnectionString = lk_Settings != null ? lk_Settings.ConnectionString : null;
		}

		public SqlTransaction CurrentTransaction { get { return mk_Transaction; } }

		public SqlConnection OpenConnection()
		{
			if (mk_Connection == null)
			{
				SqlConnection lk_Connection = new SqlConnection(ConnectionString);
				lk_Connection.Open();
				mk_Connection = lk_Connection;
			}
			mi_ConnectionCount++;
			return mk_Connection;
		}

		public void CloseConnection()
		{
			if (mi_ConnectionCount == 0 || --mi_ConnectionCount != 0)
				return;
			// A transaction still open when the last scope closes is rolled back.
			if (mk_Transaction != null)
			{
				mi_TransactionDepth = 1;
				EndTransaction(false);
			}
			mk_Connection.Dispose();
			mk_Connection = null;
		}

		public void StartTransaction()
		{
			// The depth is raised only after BeginTransaction, so a failed begin leaves it unchanged.
			if (mi_TransactionDepth == 0)
			{
				mk_Transaction = mk_Connection.BeginTransaction();
				mb_RollbackOnly = false;
			}
			mi_TransactionDepth++;
		}

		public void EndTransaction(bool ab_Commit)
		{
			if (mi_TransactionDepth == 0)
				return;
			mb_RollbackOnly |= !ab_Commit;
			if (--mi_TransactionDepth != 0)
				return;

			SqlTransaction lk_Transaction = mk_Transaction;
			List<KeyValuePair<e_ChangeType, k_DataRecord>> lk_Changes = mk_Changes;
			mk_Transaction = null;
			mk_Changes = null;
			if (mb_RollbackOnly)
			{
				lk_Transaction.Rollback();
				return;
			}
			lk_Transaction.Commit();
			if (lk_Changes != null)
				foreach (KeyValuePair<e_ChangeType, k_DataRecord> lk_Change in lk_Changes)
					Fire(lk_Change.Key, lk_Change.Value);
		}

		public void RecordChanged(e_ChangeType ae_Type, k_DataRecord ak_Record)
		{
			if (mk_Transaction == null)
			{
				Fire(ae_Type, ak_Record);
				return;
			}
			if (mk_Changes == null)
				mk_Changes = new List<KeyValuePair<e_ChangeType, k_DataRecord>>();
			mk_Changes.Add(new KeyValuePair<e_ChangeType, k_DataRecord>(ae_Type, ak_Record));
		}

		private static void Fire(e_ChangeType ae_Type, k_DataRecord ak_Record)
		{
			k_SchemaCache.Instance.FireRecordChanged(ae_Type, ak_Record._Key is int ? (int)ak_Record._Key : 0, ak_Record.TableName);
		}
	}
}
