/*
 * Supplies SQL Server commands for the cached content manager base, scoping every content-info row
 * to one team number fixed at construction. Content descriptions live in tblContentInfo, keyed by
 * Idx and unique per team and Ri. Local file state, the path and the finished-block map, lives in
 * tblContentState with one row per Idx. Each override builds a parameterised command and returns
 * it without running it; only CreateDatabase executes commands itself.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using Dralevio.Common;

namespace Dralevio.Longinus.Common.ContentManagement
{
	/// <summary>
	/// This class manages cache entries of one team (Team_Idx) in a SQL Server database
	/// </summary>
	public class k_SqlTeamContentManager : k_DbCachedContentManager, IContentManager
	{
		readonly int mi_TeamIdx;
		/// <summary>
		/// The team number goes into every info select, insert and delete, so managers for
		/// different teams can share the same tables.
		/// </summary>
		public k_SqlTeamContentManager(string as_ConnectionString, int ai_TeamIdx, string as_StorageDirectory, int ai_MaxLastItemCount)
			:base(SqlClientFactory.Instance, as_ConnectionString, as_StorageDirectory, ai_MaxLastItemCount)
		{
			mi_TeamIdx = ai_TeamIdx;
		}


		public override void CreateDatabase()
		{
			// The table is created only if absent. The unique index on team and Ri uses
			// IGNORE_DUP_KEY, so a duplicate insert for the same team and Ri skips the row instead
			// of failing the statement.
			string ls_CreateInfoTableText =
				@"IF NOT EXISTS (SELECT * FROM dbo.sysobjects WHERE name = 'tblContentInfo')
	CREATE TABLE dbo.tblContentInfo (Idx INTEGER IDENTITY PRIMARY KEY, 
		Ri NVARCHAR(260) NOT NULL, 
		Size INTEGER NOT NULL, 
		ChecksumType INTEGER, 
		Checksum VARBINARY(128), 
		BlockSize INTEGER, 
		BlockChecksumType INTEGER, 
		BlockChecksums IMAGE,
		Team_Idx INTEGER);

	CREATE UNIQUE INDEX IX_tblContentInfoRi ON dbo.tblContentInfo(Team_Idx, Ri) WITH IGNORE_DUP_KEY;

	CREATE INDEX IX_tblContentInfoTeam ON dbo.tblContentInfo(Team_Idx)";
			string ls_CreateStateTableText =
				@"IF NOT EXISTS (SELECT * FROM dbo.sysobjects WHERE name = 'tblContentState')
	CREATE TABLE dbo.tblContentState (Idx INTEGER PRIMARY KEY, 
	FullName NVARCHAR(260),
	FinishedMap IMAGE)";
			// The foreign key deletes a state row whenever its info row is deleted, so it can only
			// be added after both tables exist.
			string ls_AlterStateTableText =
				@"ALTER TABLE dbo.tblContentState ADD 
	CONSTRAINT [FK_tblContentState_tblContentInfo] FOREIGN KEY (Idx) 
	REFERENCES dbo.tblContentInfo(Idx)
	ON DELETE CASCADE";

			using (IDbConnectionSource lk_ConnectionSource = GetConnectionSource())
			{
				// Any failure in the three statements is caught and dropped, and later statements
				// do not run. For example, when the constraint already exists, the ALTER fails and
				// the method still returns normally.
				try
				{
					DbCommand lk_CreateInfoTableCommand = this.CreateCommand(ls_CreateInfoTableText);
					lk_CreateInfoTableCommand.Connection = lk_ConnectionSource.Connection;
					lk_CreateInfoTableCommand.ExecuteNonQuery();

					DbCommand lk_CreateStateTableCommand = this.CreateCommand(ls_CreateStateTableText);
					lk_CreateStateTableCommand.Connection = lk_ConnectionSource.Connection;
					lk_CreateStateTableCommand.ExecuteNonQuery();

					DbCommand lk_AlterStateTableCommand = this.CreateCommand(ls_AlterStateTableText);
					lk_AlterStateTableCommand.Connection = lk_ConnectionSource.Connection;
					lk_AlterStateTableCommand.ExecuteNonQuery();
				}
				catch (Exception)
				{
				}
			}
		}

		protected override DbCommand CreateSelectIdxCommand(string as_Ri)
		{
			// With the unique index on team and Ri, TOP 1 returns at most the single matching Idx.
			string ls_CommandText = @"SELECT TOP 1 Idx FROM dbo.tblContentInfo WHERE (Team_Idx = @Team_Idx) AND (Ri = @Ri)";
			DbCommand lk_SelectIdxCommand = CreateCommand(ls_CommandText);
			lk_SelectIdxCommand.Parameters.Add(CreateParameter("@Ri", System.Data.DbType.String, as_Ri));
			lk_SelectIdxCommand.Parameters.Add(CreateParameter("@Team_Idx", System.Data.DbType.Int32, mi_TeamIdx));
			return lk_SelectIdxCommand;
		}

		/// <summary>
		/// Returns the identity last generated on this connection, the row just inserted within the
		/// caller's transaction.
		/// </summary>
		protected override DbCommand CreateSelectIdentityCommand()
		{
			string ls_CommandText = @"SELECT CAST(@@IDENTITY AS INTEGER)";
			return CreateCommand(ls_CommandText);
		}

		protected override DbCommand CreateSelectInfoCommand(string as_Ri)
		{
			// The outer join keeps content that has no state row; FullName and FinishedMap then
			// come back null.
			string ls_CommandText = @"SELECT TOP 1 ci.Idx, ci.Ri, ci.Size, ci.ChecksumType, ci.Checksum, ci.BlockSize, ci.BlockChecksumType, ci.BlockChecksums, cs.FullName, cs.FinishedMap
	FROM dbo.tblContentInfo ci LEFT OUTER JOIN tblContentState cs ON ci.Idx = cs.Idx 
WHERE (ci.Team_Idx = @Team_Idx) AND (ci.Ri = @Ri)";
			DbCommand lk_SelectInfoCommand = CreateCommand(ls_CommandText);
			lk_SelectInfoCommand.Parameters.Add(CreateParameter("@Ri", System.Data.DbType.String, as_Ri));
			lk_SelectInfoCommand.Parameters.Add(CreateParameter("@Team_Idx", System.Data.DbType.Int32, mi_TeamIdx));
			return lk_SelectInfoCommand;
		}

		protected override DbCommand CreateInsertInfoCommand(IContentInfo ak_ContentInfo)
		{
			// The team number is stored on the row so that the team-scoped selects and deletes can
			// find it.
			string ls_CommandText = @"INSERT INTO dbo.tblContentInfo (Ri, Size, ChecksumType, Checksum, BlockSize, BlockChecksumType, BlockChecksums, Team_Idx) VALUES (@Ri, @Size, @ChecksumType, @Checksum, @BlockSize, @BlockChecksumType, @BlockChecksums, @Team_Idx)";
			DbCommand lk_Command = CreateCommand(ls_CommandText);
			lk_Command.Parameters.Add(CreateParameter("@Ri", System.Data.DbType.String, ak_ContentInfo.Ri));
			lk_Command.Parameters.Add(CreateParameter("@Size", System.Data.DbType.Int64, ak_ContentInfo.Size));
			lk_Command.Parameters.Add(CreateParameter("@ChecksumType", System.Data.DbType.Int32, (int)ak_ContentInfo.ChecksumType));
			lk_Command.Parameters.Add(CreateParameter("@Checksum", System.Data.DbType.Binary, ak_ContentInfo.Checksum));
			lk_Command.Parameters.Add(CreateParameter("@BlockSize", System.Data.DbType.Int32, (int)ak_ContentInfo.BlockSize));
			lk_Command.Parameters.Add(CreateParameter("@BlockChecksumType", System.Data.DbType.Int32, (int)ak_ContentInfo.BlockChecksumType));
			lk_Command.Parameters.Add(CreateParameter("@BlockChecksums", System.Data.DbType.Binary, ak_ContentInfo.BlockChecksums));
			lk_Command.Parameters.Add(CreateParameter("@Team_Idx", System.Data.DbType.Int32, mi_TeamIdx));
			return lk_Command;
		}

		protected override DbCommand CreateDeleteInfoCommand(int ai_Idx)
		{
			// Requiring the team as well as Idx keeps one team's manager from deleting another
			// team's row; the cascade then removes the matching state row.
			string ls_CommandText = @"DELETE FROM dbo.tblContentInfo WHERE (Team_Idx = @Team_Idx) AND (Idx = @Idx)";
			DbCommand lk_Command = CreateCommand(ls_CommandText);
			lk_Command.Parameters.Add(CreateParameter("@Idx", System.Data.DbType.Int32, ai_Idx));
			lk_Command.Parameters.Add(CreateParameter("@Team_Idx", System.Data.DbType.Int32, mi_TeamIdx));
			return lk_Command;
		}

		protected override DbCommand CreateInsertStateCommand(IContentInfo ak_ContentInfo, int ai_Idx)
		{
			string ls_CommandText = @"INSERT INTO dbo.tblContentState (Idx, FullName, FinishedMap) VALUES (@Idx, @FullName, @FinishedMap)";
			DbCommand lk_Command = CreateCommand(ls_CommandText);
			lk_Command.Parameters.Add(CreateParameter("@Idx", System.Data.DbType.Int32, ai_Idx));
			string ls_FilePath = ak_ContentInfo.FilePath;
			// A path equal to the Ri is stored as NULL. This matches k_ContentInfo, whose FilePath
			// falls back to Ri when no explicit path is set but a block map exists.
			if (ls_FilePath != ak_ContentInfo.Ri)
			{
                lk_Command.Parameters.Add(CreateParameter("@FullName", System.Data.DbType.String, ls_FilePath));
			}
			else
			{
                lk_Command.Parameters.Add(CreateParameter("@FullName", System.Data.DbType.String, DBNull.Value));
			}
            // CompletedBlocks is dereferenced here, so the content must already be assigned to a
            // file before its state is inserted.
            lk_Command.Parameters.Add(CreateParameter("@FinishedMap", System.Data.DbType.Binary, ak_ContentInfo.CompletedBlocks.ToArray()));
			return lk_Command;
		}

		protected override DbCommand CreateUpdateStateCommand(IContentInfo ak_ContentInfo, int ai_Idx)
		{
			// An update changes only the finished-block map; the stored path stays as it was
			// inserted.
			string ls_CommandText = @"UPDATE dbo.tblContentState SET FinishedMap = @FinishedMap WHERE (Idx = @Idx)";
			DbCommand lk_Command = CreateCommand(ls_CommandText);
			lk_Command.Parameters.Add(CreateParameter("@FinishedMap", System.Data.DbType.Binary, ak_ContentInfo.CompletedBlocks.ToArray()));
			lk_Command.Parameters.Add(CreateParameter("@Idx", System.Data.DbType.Int32, ai_Idx));
			return lk_Command;
		}

		protected override DbCommand CreateDeleteStateCommand(int ai_Idx)
		{
			// Removes only the state row and leaves the content description in tblContentInfo in
			// place.
			string ls_CommandText = @"DELETE FROM dbo.tblContentState WHERE (Idx = @Idx)";
			DbCommand lk_Command = CreateCommand(ls_CommandText);
			lk_Command.Parameters.Add(CreateParameter("@Idx", System.Data.DbType.Int32, ai_Idx));
			return lk_Command;
		}
	}
}
