using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using Dralevio;
using Dralevio.Data;

namespace Dralevio.Longinus.Common.ContentManagement
{
	/// <summary>
	/// An abstract implementation of the content manager for ADO.NET supported data sources
	/// </summary>
	public abstract class k_DbContentManager : IContentManager
	{
		#region Private and public members

		/// <summary>
		/// The content information table
		/// </summary>
		protected const string ms_InfoTableName = "tblContentInfo";

		/// <summary>
		/// The content state table
		/// </summary>
		protected const string ms_StateTableName = "tblContentState";

		/// <summary>
		/// The database factory object
		/// </summary>
		protected readonly DbProviderFactory mk_DbFactory;

		/// <summary>
		/// The database connection string
		/// </summary>
		protected readonly string ms_DbConnectionString;

		/// <summary>
		/// The storage directory
		/// </summary>
		protected readonly string ms_StorageDirectory;

		/// <summary>
		/// Creates database objects needed to store content info and state
		/// </summary>
		public abstract void CreateDatabase();

		/// <summary>
		/// Creates the command to select index of <see cref="IContentInfo"/> with the given <see cref="IContentInfo.Ri"/>
		/// </summary>
		/// <param name="as_Ri">The resource identifier</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateSelectIdxCommand(string as_Ri);

		/// <summary>
		/// Creates the command select an identity value for the last inserted <see cref="IContentInfo"/> instance
		/// </summary>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateSelectIdentityCommand();

		/// <summary>
		/// Creates the command to select a <see cref="IContentInfo"/> with the given <see cref="IContentInfo.Ri"/>
		/// </summary>
		/// <param name="as_Ri">The resource identifier</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateSelectInfoCommand(string as_Ri);

		/// <summary>
		/// Creates the command to insert the given instance of <see cref="IContentInfo"/>
		/// </summary>
		/// <param name="ak_ContentInfo">A <see cref="IContentInfo"/> implementing instance to add</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateInsertInfoCommand(IContentInfo ak_ContentInfo);

		/// <summary>
		/// Creates the command to delete a <see cref="IContentInfo"/> at the given index
		/// </summary>
		/// <param name="ai_Idx">The index of instance to delete</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateDeleteInfoCommand(int ai_Idx);

		/// <summary>
		/// Creates the command to insert the state of the given instance of <see cref="IContentInfo"/>
		/// </summary>
		/// <param name="ak_ContentInfo">A <see cref="IContentInfo"/> implementing instance for which to insert state</param>
		/// <param name="ai_Idx">The index of instance to insert state for</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateInsertStateCommand(IContentInfo ak_ContentState, int ai_Idx);

		/// <summary>
		/// Creates the command to update the state of the given instance of <see cref="IContentInfo"/>
		/// </summary>
		/// <param name="ak_ContentInfo">A <see cref="IContentInfo"/> implementing instance for which to update state</param>
		/// <param name="ai_Idx">The index of instance to update state for</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateUpdateStateCommand(IContentInfo ak_ContentState, int ai_Idx);

		/// <summary>
		/// Creates the command to delete state of a <see cref="IContentInfo"/> at the given index
		/// </summary>
		/// <param name="ai_Idx">The index of instance to delete state for</param>
		/// <returns>A new command to execute</returns>
		protected abstract DbCommand CreateDeleteStateCommand(int ai_Idx);

		#endregion
		#region Public interface

		/// <summary>
		/// Creates an instance of specific <see cref="k_DbContentManager"/> implementation for the given data provider,
		/// using connection string and storage directory specified
		/// </summary>
		/// <param name="as_ProviderName">The data provider name, such as System.Data.SqlClient or System.Data.SQLite</param>
		/// <param name="as_ConnectionString">The database connection string</param>
		/// <param name="as_StorageDirectory">The storage directory, without which only content state information can be added</param>
		/// <returns>A new instance of <see cref="k_DbContentManager"/> implementation</returns>
		/// <exception cref="NotSupportedException">Thrown when data provider is not supported by the content manager</exception>
		public static k_DbContentManager CreateContentManager(string as_ProviderName, string as_ConnectionString, string as_StorageDirectory)
		{
			// The provider name must match exactly; the SQL Server manager is built with a cache
			// of 1000 recent items, and any other name throws.
			switch (as_ProviderName)
			{
				case "System.Data.SqlClient":
					return new k_SqlContentManager(as_ConnectionString, as_StorageDirectory, 1000);

				case "System.Data.SQLite":
					return new k_SQLiteContentManager(as_ConnectionString, as_StorageDirectory);

				default:
					throw new NotSupportedException("Data provider '" + as_ProviderName + "' not supported");
			}
		}

		/// <summary>
		/// A null storage directory is allowed: paths are then resolved against the process's
		/// current directory and nothing is created on disk.
		/// </summary>
		public k_DbContentManager(DbProviderFactory ak_DbFactory, string as_DbConnectionString, string as_StorageDirectory)
		{
			if (as_StorageDirectory != null)
				Directory.CreateDirectory(as_StorageDirectory);
			mk_DbFactory = ak_DbFactory;
			ms_DbConnectionString = as_DbConnectionString;
			ms_StorageDirectory = as_StorageDirectory;
		}

		/// <summary>
		/// Creates and opens a new database connection
		/// </summary>
		/// <returns>A new instance of an open database connection</returns>
		protected DbConnection OpenConnection()
		{
			// Every call opens a new connection, and the caller owns it and must dispose it.
			DbConnection lk_DbConnection = mk_DbFactory.CreateConnection();
			lk_DbConnection.ConnectionString = ms_DbConnectionString;
			lk_DbConnection.Open();
			return lk_DbConnection;
		}

		/// <summary>
		/// Returns connection source to database which is used internally by content manager operation
		/// </summary>
		/// <returns>A new connection source to database</returns>
		internal virtual IDbConnectionSource GetConnectionSource()
		{
			// This is virtual so a subclass can hand out a different source. Disposing the
			// returned source disposes the connection it wraps.
			return new k_DbConnectionSource(OpenConnection());
		}

		/// <summary>
		/// Creates new instance of database command with specified command text
		/// </summary>
		/// <param name="as_CommandText">Command text to execute</param>
		/// <returns>A new instance of database command</returns>
		protected DbCommand CreateCommand(string as_CommandText)
		{
			DbCommand lk_DbCommand = mk_DbFactory.CreateCommand();
			lk_DbCommand.CommandText = as_CommandText;
			return lk_DbCommand;
		}

		/// <summary>
		/// Creates a new instance of database parameter with the given type and value
		/// </summary>
		/// <param name="ak_DbType">The type of the parameter</param>
		/// <param name="ak_Value">The value of the parameter</param>
		/// <returns>A new instance of database parameter</returns>
		protected DbParameter CreateParameter(DbType ak_DbType, object ak_Value)
		{
			DbParameter lk_DbParameter = mk_DbFactory.CreateParameter();
			lk_DbParameter.DbType = ak_DbType;
			lk_DbParameter.Value = ak_Value;
			return lk_DbParameter;
		}

		/// <summary>
		/// Creates a new instance of database parameter with the given name, type and value
		/// </summary>
		/// <param name="as_ParameterName">The name of the parameter</param>
		/// <param name="ak_DbType">The type of the parameter</param>
		/// <param name="ak_Value">The value of the parameter</param>
		/// <returns>A new instance of database parameter</returns>
		protected DbParameter CreateParameter(string as_ParameterName, DbType ak_DbType, object ak_Value)
		{
			DbParameter lk_DbParameter = mk_DbFactory.CreateParameter();
			lk_DbParameter.ParameterName = as_ParameterName;
			lk_DbParameter.DbType = ak_DbType;
			lk_DbParameter.Value = ak_Value;
			return lk_DbParameter;
		}

		/// <summary>
		/// Checks if a <see cref="IContentInfo"/> instance with the given <see cref="IContentInfo.Ri"/> is present in the content information storage
		/// </summary>
		/// <param name="as_Ri">A resource identifier to look for</param>
		/// <param name="ai_Idx">The index of a record containing content info, or -1 if record was not found</param>
		/// <returns>True if <see cref="IContentInfo"/> instance was present in content information storage, false otherwise</returns>
		protected bool TrySelectIdxInternal(string as_Ri, out int ai_Idx)
		{
			// The connection source and the command are both disposed when the block exits,
			// including when a query throws.
			using (IDbConnectionSource lk_DbConnectionSource = GetConnectionSource())
			using (DbCommand lk_DbCommand = CreateSelectIdxCommand(as_Ri))
			{
				lk_DbCommand.Connection = lk_DbConnectionSource.Connection;

				// Only the first row is read, because Ri is expected to be unique.
				using (DbDataReader lk_DbReader = lk_DbCommand.ExecuteReader(CommandBehavior.SingleRow))
				{
					if (!lk_DbReader.Read())
					{
						// -1 marks "not found", so a real Idx must never be -1.
						ai_Idx = -1;
						return false;
					}

					ai_Idx = lk_DbReader.GetInt32(0);
					return true;
				}
			}
		}

		/// <summary>
		/// Tries to query a <see cref="IContentInfo"/> instance with the given <see cref="IContentInfo.Ri"/> from the content information storage
		/// </summary>
		/// <param name="as_Ri">A resource identifier of a <see cref="IContentInfo"/> instance to query</param>
		/// <param name="ak_ContentInfo">The result of the operation</param>
		/// <returns>True if <see cref="IContentInfo"/> instance was queried from content information storage, false otherwise</returns>
		/// <remarks><see cref="ak_ContentInfo"/> will be initalized with value of null if operation failed</remarks>
		protected bool TryGetInternal(string as_Ri, out int ai_Idx, out IContentInfo ak_ContentInfo)
		{
			using (IDbConnectionSource lk_DbConnectionSource = GetConnectionSource())
			using (DbCommand lk_DbCommand = CreateSelectInfoCommand(as_Ri))
			{
				lk_DbCommand.Connection = lk_DbConnectionSource.Connection;

				using (DbDataReader lk_DbReader = lk_DbCommand.ExecuteReader(CommandBehavior.SingleRow))
				{
					if (!lk_DbReader.Read())
					{
						ak_ContentInfo = null;
						ai_Idx = -1;
						return false;
					}

					// The column positions 0 to 9 are fixed by CreateSelectInfoCommand (Idx, Ri,
					// Size, ChecksumType, Checksum, BlockSize, BlockChecksumType, BlockChecksums,
					// FullName, FinishedMap). Any subclass query must return them in this order.
					ai_Idx = lk_DbReader.GetInt32(0);
					string ls_Ri = lk_DbReader.GetString(1);
					long li_Size = lk_DbReader.GetInt64(2);
					e_ChecksumType lk_ChecksumType = (e_ChecksumType)lk_DbReader.GetInt32(3);
					// The buffer is sized from the checksum type. If the stored blob is shorter,
					// GetBytes returns fewer bytes and the lookup fails with a null result, even
					// though ai_Idx has already been set.
					byte[] lk_Checksum = new byte[k_ContentInfo.ChecksumSizeBytes(lk_ChecksumType)];
					
					long ll_Count = lk_DbReader.GetBytes(4, 0L, lk_Checksum, 0, lk_Checksum.Length);
					if (ll_Count != lk_Checksum.Length)
					{
						ak_ContentInfo = null;
						return false;
					}

					uint lui_BlockSize = (uint)lk_DbReader.GetInt32(5);
					e_ChecksumType lk_BlockChecksumType = (e_ChecksumType)lk_DbReader.GetInt32(6);

					// The expected blob length is the block count times the per-block checksum
					// size. For example, 10 blocks with a 20-byte checksum need exactly 200 bytes.
					long li_BlockCount = k_ContentInfo.CalculateBlockCount(li_Size, lui_BlockSize);
					byte[] lk_BlockChecksums = new byte[li_BlockCount * k_ContentInfo.ChecksumSizeBytes(lk_BlockChecksumType)];

					ll_Count = lk_DbReader.GetBytes(7, 0L, lk_BlockChecksums, 0, lk_BlockChecksums.Length);
					if (ll_Count != lk_BlockChecksums.Length)
					{
						ak_ContentInfo = null;
						return false;
					}

					// The LEFT JOIN yields DBNull when there is no state row, and "as" turns that
					// into null. A null FullName alongside a present map means the stored path
					// equalled Ri, because the insert writes NULL in that case.
					string ls_FullName = lk_DbReader.GetValue(8) as string;
					byte[] lk_FinishedMap = lk_DbReader.GetValue(9) as byte[];
					if (ls_FullName == null && lk_FinishedMap != null)
						ls_FullName = ls_Ri;
					// Stored names are relative to the storage directory when one is set.
					if (ls_FullName != null)
						ls_FullName = ResolveFilePath(ls_FullName);

					ak_ContentInfo = new k_ContentInfo(ai_Idx, ls_Ri, li_Size, lui_BlockSize, lk_BlockChecksumType, lk_BlockChecksums, lk_ChecksumType, lk_Checksum, ls_FullName, lk_FinishedMap);
					return true;
				}
			}
		}

		/// <summary>
		/// Adds the given <see cref="IContentInfo"/> instance to the content information storage
		/// </summary>
		/// <param name="ak_ContentInfo">A <see cref="IContentInfo"/> instance to add</param>
		protected void AddInternal(IContentInfo ak_ContentInfo, out int ai_Idx)
		{
			// The info insert, the Idx lookup and the state insert share one transaction. Any
			// throw disposes the transaction without a commit, so nothing partial remains.
			using (IDbConnectionSource lk_DbConnectionSource = GetConnectionSource())
			using (DbTransaction lk_DbTransaction = lk_DbConnectionSource.Connection.BeginTransaction())
			{
				using (DbCommand lk_DbCommand = CreateInsertInfoCommand(ak_ContentInfo))
				{
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.Transaction = lk_DbTransaction;

					// Zero affected rows means no row was written; on SQL Server a duplicate Ri
					// skipped by the IGNORE_DUP_KEY index also ends here.
					if (lk_DbCommand.ExecuteNonQuery() == 0)
						throw new DataException("Cannot insert content info due to a database error");
				}

				object lobj_Result = null;
				using (DbCommand lk_DbCommand = CreateSelectIdentityCommand())
				{
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.Transaction = lk_DbTransaction;
					lobj_Result = lk_DbCommand.ExecuteScalar();
				}

				// If the identity query returns nothing, the new Idx is looked up by Ri inside the
				// same transaction.
				if (lobj_Result == null || lobj_Result == DBNull.Value)
				{
					using (DbCommand lk_DbCommand = CreateSelectIdxCommand(ak_ContentInfo.Ri))
					{
						lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
						lk_DbCommand.Transaction = lk_DbTransaction;

						lobj_Result = lk_DbCommand.ExecuteScalar();
						if (lobj_Result == null || lobj_Result == DBNull.Value)
							throw new DataException("Cannot retrieve content info due to a database error");
					}
				}

				ai_Idx = Convert.ToInt32(lobj_Result);
				// The Idx is written back so later SaveState calls on this instance need no
				// lookup.
				if (ak_ContentInfo is k_ContentInfo)
					((k_ContentInfo)ak_ContentInfo).mi_Id = ai_Idx;

				// A state row exists only for content that has a file assigned.
				if (ak_ContentInfo.IsAssigned)
				{
					using (DbCommand lk_DbCommand = CreateInsertStateCommand(ak_ContentInfo, ai_Idx))
					{
						lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
						lk_DbCommand.Transaction = lk_DbTransaction;

						if (lk_DbCommand.ExecuteNonQuery() == 0)
							throw new DataException("Cannot insert content state due to a database error");
					}
				}

				lk_DbTransaction.Commit();
			}
		}

		/// <summary>
		/// This tries an update first and inserts only when no state row was updated. The two steps
		/// are not in one transaction.
		/// </summary>
		protected void SaveStateInternal(int ai_Idx, IContentInfo ak_ContentInfo)
		{
			using (IDbConnectionSource lk_DbConnectionSource = GetConnectionSource())
			{
				using (DbCommand lk_DbCommand = CreateUpdateStateCommand(ak_ContentInfo, ai_Idx))
				{
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					if (lk_DbCommand.ExecuteNonQuery() != 0)
						return;
				}

				using (DbCommand lk_DbCommand = CreateInsertStateCommand(ak_ContentInfo, ai_Idx))
				{
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					if (lk_DbCommand.ExecuteNonQuery() == 0)
						throw new FileNotFoundException(String.Format("Content file '{0}' not found", (ak_ContentInfo.IsAssigned ? ak_ContentInfo.FilePath : ak_ContentInfo.Ri)));
				}
			}
		}

		protected bool RemoveInternal(int ai_Idx, IContentInfo ak_ContentInfo)
		{
			// The file is released before any database change. If releasing throws, no record is
			// deleted and the result is false.
			try
			{
				ak_ContentInfo.ReleaseFile(true);
			}
			catch (Exception)
			{
				return false;
			}

			using (IDbConnectionSource lk_DbConnectionSource = GetConnectionSource())
			using (DbTransaction lk_DbTransaction = lk_DbConnectionSource.Connection.BeginTransaction())
			{
				// State rows reference info rows by Idx, so the state row is deleted first. Its
				// row count is ignored because content without a file has no state row.
				using (DbCommand lk_DbCommand = CreateDeleteStateCommand(ai_Idx))
				{
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.Transaction = lk_DbTransaction;
					lk_DbCommand.ExecuteNonQuery();
				}

				bool lb_Result = false;
				using (DbCommand lk_DbCommand = CreateDeleteInfoCommand(ai_Idx))
				{
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.Transaction = lk_DbTransaction;
					// The result reflects only whether the info row was deleted.
					lb_Result = lk_DbCommand.ExecuteNonQuery() != 0;
				}

				lk_DbTransaction.Commit();
				return lb_Result;
			}
		}

		#endregion
		#region IContentManager Members

		/// <summary>
		/// Checks if a <see cref="IContentInfo"/> instance with the given <see cref="IContentInfo.Ri"/> is present in the content information storage
		/// </summary>
		/// <param name="as_Ri">A resource identifier to look for</param>
		/// <returns>True if <see cref="IContentInfo"/> instance was present in content information storage, false otherwise</returns>
		public bool Contains(string as_Ri)
		{
			int li_Idx;
			return TrySelectIdxInternal(as_Ri, out li_Idx);
		}

		/// <summary>
		/// Tries to query a <see cref="IContentInfo"/> instance with the given <see cref="IContentInfo.Ri"/> from the content information storage
		/// </summary>
		/// <param name="as_Ri">A resource identifier of a <see cref="IContentInfo"/> instance to query</param>
		/// <param name="ak_ContentInfo">The result of the operation</param>
		/// <returns>True if <see cref="IContentInfo"/> instance was queried from content information storage, false otherwise</returns>
		/// <remarks><see cref="ak_ContentInfo"/> will be initalized with value of null if operation failed</remarks>
		public bool TryGet(string as_Ri, out IContentInfo ak_ContentInfo)
		{
			int li_Idx;
			return TryGetInternal(as_Ri, out li_Idx, out ak_ContentInfo);
		}

		/// <summary>
		/// Adds the given <see cref="IContentInfo"/> instance to the content information storage
		/// </summary>
		/// <param name="ak_ContentInfo">The <see cref="IContentInfo"/> instance to add</param>
		public void Add(IContentInfo ak_ContentInfo)
		{
			// Only assigned content is checked on disk. The file must exist and its length must
			// equal Size exactly.
			if (ak_ContentInfo.IsAssigned)
			{
				string ls_FileName = ResolveFilePath(ak_ContentInfo.FilePath);
				FileInfo lk_FileInfo = new FileInfo(ls_FileName);

				if (!lk_FileInfo.Exists)
					throw new FileNotFoundException("The content file not found", ls_FileName);

				if (lk_FileInfo.Length != ak_ContentInfo.Size)
					throw new InvalidDataException("The content file '" + ls_FileName + "' has wrong size");
			}

			int li_Ri;
			AddInternal(ak_ContentInfo, out li_Ri);
		}

		/// <summary>
		/// Removes content info and content state with the given <see cref="IContentInfo.Ri"/> from the content manager
		/// </summary>
		/// <param name="as_Ri">The resource identifier</param>
		/// <returns>True if operation succeded, false otherwise</returns>
		public bool Remove(string as_Ri)
		{
			int li_Idx;
			IContentInfo lk_ContentInfo;
			if (!TryGetInternal(as_Ri, out li_Idx, out lk_ContentInfo))
				return false;

			return RemoveInternal(li_Idx, lk_ContentInfo);
		}

		/// <summary>
		/// Saves state of the given <see cref="IContentInfo"/> instance to the storage
		/// </summary>
		/// <param name="ak_ContentInfo">A reference onto the <see cref="IContentInfo"/> instance for which to save state</param>
		/// <remarks>Operation will fail if content information passed is not obtained from the state manager</remarks>
		public void SaveState(IContentInfo ak_ContentInfo)
		{
			// A k_ContentInfo carries its own Idx. Any other implementation is looked up by Ri.
			int li_Idx = -1;
			if (ak_ContentInfo is k_ContentInfo)
			{
				li_Idx = ((k_ContentInfo)ak_ContentInfo).mi_Id;
			}
			else if (!TrySelectIdxInternal(ak_ContentInfo.Ri, out li_Idx))
			{
				throw new InvalidOperationException(String.Format("Content file '{0}' not found", (ak_ContentInfo.IsAssigned ? ak_ContentInfo.FilePath : ak_ContentInfo.Ri)));
			}

			SaveStateInternal(li_Idx, ak_ContentInfo);
		}

		/// <summary>
		/// Creates a file for the given <see cref="IContentInfo"/> instance
		/// </summary>
		/// <param name="as_Ri">The resource identifier to look for</param>
		/// <param name="ab_ReserveSpace">True for performance boost</param>
		/// <returns>A reference onto the queried <see cref="IContentInfo"/> instance</returns>
		public IContentInfo CreateFile(string as_Ri, bool ab_ReserveSpace)
		{
			int li_Idx;
			IContentInfo lk_ContentInfo;
			if (!TryGetInternal(as_Ri, out li_Idx, out lk_ContentInfo))
			{
				throw new InvalidOperationException(String.Format("Content file '{0}' not found", as_Ri));
			}

			// The path must resolve inside the storage directory, otherwise this throws before any
			// file is created.
			string ls_FullName = ResolveStoragePath(as_Ri);
			// The state is saved right after creating the file so the new path and block map are
			// persisted.
			lk_ContentInfo.CreateFile(ls_FullName, false, ab_ReserveSpace);
			SaveStateInternal(li_Idx, lk_ContentInfo);

			return lk_ContentInfo;
		}

		/// <summary>
		/// Adds content info and content state for the given resource identifier, file path and block size, then returns a reference onto a new <see cref="IContentInfo"/> instance
		/// </summary>
		/// <param name="as_Ri">The resource identifier</param>
		/// <param name="as_FilePath">The full path on a disk to a content file</param>
		/// <param name="aui_BlockSize">The block size</param>
		/// <returns>A reference onto the new <see cref="IContentInfo"/> instance</returns>
		public IContentInfo AddFile(string as_Ri, string as_FilePath, uint aui_BlockSize)
		{
			// Unlike Add, this runs no check of the file's existence or size.
			k_ContentInfo lk_ContentInfo = new k_ContentInfo(as_Ri, as_FilePath, aui_BlockSize);

			int li_Idx;
			AddInternal(lk_ContentInfo, out li_Idx);

			return lk_ContentInfo;
		}

		/// <summary>
		/// Path.Combine returns the second argument when it is rooted, so an absolute path ignores
		/// the storage directory.
		/// </summary>
		public string ResolveFilePath(string as_Ri)
		{
			if (ms_StorageDirectory != null)
				as_Ri = Path.Combine(ms_StorageDirectory, as_Ri);
			return Path.GetFullPath(as_Ri);
		}

		private string ResolveStoragePath(string as_Ri)
		{
			string ls_FullName = ResolveFilePath(as_Ri);
			if (ms_StorageDirectory != null)
			{
				// A trailing separator is appended so that a sibling such as "store2" does not
				// match the prefix "store". The comparison ignores case.
				string ls_BaseDirectory = Path.GetFullPath(ms_StorageDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				if (!ls_FullName.StartsWith(ls_BaseDirectory, StringComparison.OrdinalIgnoreCase))
					throw new InvalidOperationException(String.Format("Content file '{0}' is outside of the storage directory", as_Ri));
			}
			return ls_FullName;
		}

		#endregion
		#region IDisposable Members

		/// <summary>
		/// Release all resources used by this content manager
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
