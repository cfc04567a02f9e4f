/*
 * SQL Server provider for the cached database content manager, built on SqlClientFactory. It
 * creates the tblContentInfo and tblContentState tables and the parameterized T-SQL commands that
 * the base class runs on its own connections and transactions. Info rows hold the resource
 * identifier, sizes and checksums. State rows share the same Idx and hold the file name and the
 * completed-block map.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Dralevio;

namespace Dralevio.Longinus.Common.ContentManagement
{
	public class k_SqlContentManager : k_DbCachedContentManager, IContentManager
	{
		#region Private and public members

		/// <summary>
		/// ai_MaxLastItemCount sizes the base class's cache of recently used infos; with zero, no
		/// cache list is allocated.
		/// </summary>
		public k_SqlContentManager(string as_ConnectionString, string as_StorageDirectory, int ai_MaxLastItemCount) :
			base(SqlClientFactory.Instance, as_ConnectionString, as_StorageDirectory, ai_MaxLastItemCount)
		{
		}

		#endregion
		#region k_DbContentManager Members

		/// <summary>
		/// Any exception from the three statements is caught and ignored, and it skips the
		/// statements after the failing one.
		/// </summary>
		public override void CreateDatabase()
		{
			// The IF covers only CREATE TABLE, so CREATE INDEX runs on every call. With
			// IGNORE_DUP_KEY, inserting a second row with the same Ri affects 0 rows instead of
			// raising an error. AddInternal then throws its "Cannot insert content info"
			// DataException.
			string ls_CreateInfoQuery =
@"IF NOT EXISTS (SELECT * FROM dbo.sysobjects WHERE name = 'tblContentInfo')
	CREATE TABLE dbo.tblContentInfo (Idx INTEGER IDENTITY PRIMARY KEY, 
		Ri NVARCHAR(260) NOT NULL, 
		Size INTEGER NOT NULL, 
		ChecksumType INTEGER, 
		Checksum VARBINARY(128), 
		BlockSize INTEGER, 
		BlockChecksumType INTEGER, 
		BlockChecksums IMAGE);

	CREATE UNIQUE INDEX IX_tblContentInfoRi ON dbo.tblContentInfo(Ri) WITH IGNORE_DUP_KEY";

			// There is one state row per info row, keyed by the same Idx. FullName is NULL when
			// the file path equals Ri.
			string ls_CreateStateQuery =
@"IF NOT EXISTS (SELECT * FROM dbo.sysobjects WHERE name = 'tblContentState')
	CREATE TABLE dbo.tblContentState (Idx INTEGER PRIMARY KEY, 
	FullName NVARCHAR(260),
	FinishedMap IMAGE)";

			// The cascade removes a state row when its info row is deleted. RemoveInternal also
			// deletes the state row explicitly first.
			string ls_CreateFKQuery =
@"ALTER TABLE dbo.tblContentState ADD 
	CONSTRAINT [FK_tblContentState_tblContentInfo] FOREIGN KEY (Idx) 
	REFERENCES dbo.tblContentInfo(Idx)
	ON DELETE CASCADE";

			using (IDbConnectionSource lk_DbConnectionSource = GetConnectionSource())
			{
				try
				{
					DbCommand lk_DbCommand = CreateCommand(ls_CreateInfoQuery);
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.ExecuteNonQuery();

					lk_DbCommand = CreateCommand(ls_CreateStateQuery);
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.ExecuteNonQuery();

					lk_DbCommand = CreateCommand(ls_CreateFKQuery);
					lk_DbCommand.Connection = lk_DbConnectionSource.Connection;
					lk_DbCommand.ExecuteNonQuery();
				}
				catch (Exception)
				{
				}
			}
		}

		protected override DbCommand CreateSelectIdxCommand(string as_Ri)
		{
			// TrySelectIdxInternal reads column 0 of this row as Int32. AddInternal also uses it
			// through ExecuteScalar as the identity fallback.
			string ls_CommandText = @"SELECT TOP 1 Idx FROM dbo.tblContentInfo WHERE (Ri = @Ri)";
			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@Ri", DbType.String, as_Ri));
			return lk_DbCommand;
		}

		/// <summary>
		/// When this yields null or DBNull, AddInternal looks the Idx up again by Ri instead.
		/// </summary>
		protected override DbCommand CreateSelectIdentityCommand()
		{
			// The identity last generated on this connection is taken as the row just inserted within the caller's transaction.
			string ls_CommandText = @"SELECT CAST(@@IDENTITY AS INTEGER)";
			return CreateCommand(ls_CommandText);
		}

		protected override DbCommand CreateSelectInfoCommand(string as_Ri)
		{
			// Column order must match the ordinals 0 to 9 read by TryGetInternal. Without a state
			// row, the LEFT OUTER JOIN gives NULL FullName and FinishedMap, which GetValue turns
			// into null.
			string ls_CommandText = 
@"SELECT TOP 1 ci.Idx, ci.Ri, ci.Size, ci.ChecksumType, ci.Checksum, ci.BlockSize, ci.BlockChecksumType, ci.BlockChecksums, cs.FullName, cs.FinishedMap
	FROM dbo.tblContentInfo ci LEFT OUTER JOIN tblContentState cs ON ci.Idx = cs.Idx 
WHERE (ci.Ri = @Ri)";

			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@Ri", DbType.String, as_Ri));
			return lk_DbCommand;
		}

		protected override DbCommand CreateInsertInfoCommand(IContentInfo ak_ContentInfo)
		{
			string ls_CommandText =
				@"INSERT INTO dbo.tblContentInfo (Ri, Size, ChecksumType, Checksum, BlockSize, BlockChecksumType, BlockChecksums) "
				+ @"VALUES (@Ri, @Size, @ChecksumType, @Checksum, @BlockSize, @BlockChecksumType, @BlockChecksums)";

			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@Ri", DbType.String, ak_ContentInfo.Ri));
			lk_DbCommand.Parameters.Add(CreateParameter("@Size", DbType.Int64, ak_ContentInfo.Size));
			lk_DbCommand.Parameters.Add(CreateParameter("@ChecksumType", DbType.Int32, (int)ak_ContentInfo.ChecksumType));
			lk_DbCommand.Parameters.Add(CreateParameter("@Checksum", DbType.Binary, ak_ContentInfo.Checksum));
			lk_DbCommand.Parameters.Add(CreateParameter("@BlockSize", DbType.Int32, (int)ak_ContentInfo.BlockSize));
			lk_DbCommand.Parameters.Add(CreateParameter("@BlockChecksumType", DbType.Int32, (int)ak_ContentInfo.BlockChecksumType));
			lk_DbCommand.Parameters.Add(CreateParameter("@BlockChecksums", DbType.Binary, ak_ContentInfo.BlockChecksums));
			return lk_DbCommand;
		}

		protected override DbCommand CreateDeleteInfoCommand(int ai_Idx)
		{
			string ls_CommandText = @"DELETE FROM dbo.tblContentInfo WHERE (Idx = @Idx)";
			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@Idx", DbType.Int32, ai_Idx));
			return lk_DbCommand;
		}

		protected override DbCommand CreateInsertStateCommand(IContentInfo ak_ContentInfo, int ai_Idx)
		{
			string ls_CommandText =
				@"INSERT INTO dbo.tblContentState (Idx, FullName, FinishedMap) "
				+ @"VALUES (@Idx, @FullName, @FinishedMap)";

			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@Idx", DbType.Int32, ai_Idx));

			string ls_FilePath = ak_ContentInfo.FilePath;
			// A NULL FullName is read back by TryGetInternal as Ri whenever FinishedMap is
			// present, and it is then resolved against the storage directory.
			if (ls_FilePath != ak_ContentInfo.Ri)
				lk_DbCommand.Parameters.Add(CreateParameter("@FullName", DbType.String, ls_FilePath));
			else
				lk_DbCommand.Parameters.Add(CreateParameter("@FullName", DbType.String, DBNull.Value));

			// The completed-block map is stored as a binary array, and TryGetInternal reads it
			// back as byte[].
			lk_DbCommand.Parameters.Add(CreateParameter("@FinishedMap", DbType.Binary, ak_ContentInfo.CompletedBlocks.ToArray()));
			return lk_DbCommand;
		}

		protected override DbCommand CreateUpdateStateCommand(IContentInfo ak_ContentInfo, int ai_Idx)
		{
			// Only FinishedMap changes; FullName keeps its inserted value. If no state row exists
			// this affects 0 rows, and SaveStateInternal then runs CreateInsertStateCommand.
			string ls_CommandText = @"UPDATE dbo.tblContentState SET FinishedMap = @FinishedMap WHERE (Idx = @Idx)";
			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@FinishedMap", DbType.Binary, ak_ContentInfo.CompletedBlocks.ToArray()));
			lk_DbCommand.Parameters.Add(CreateParameter("@Idx", DbType.Int32, ai_Idx));
			return lk_DbCommand;
		}

		protected override DbCommand CreateDeleteStateCommand(int ai_Idx)
		{
			// RemoveInternal runs this inside the same transaction as the info delete and ignores
			// its row count, so a missing state row is not an error.
			string ls_CommandText = @"DELETE FROM dbo.tblContentState WHERE (Idx = @Idx)";
			DbCommand lk_DbCommand = CreateCommand(ls_CommandText);
			lk_DbCommand.Parameters.Add(CreateParameter("@Idx", DbType.Int32, ai_Idx));
			return lk_DbCommand;
		}

		#endregion
	}
}
