using System;
using System.Linq;

using System.ServiceModel;
using Dralevio.Longinus.Common.ContentManagement;

namespace Dralevio.Longinus.Common.ContentManagement {
	public class k_SQLiteContentManager : k_DbContentManager, IDisposable {
		/// <summary>
		/// One connection source shared by every database call this manager makes; created in the
		/// constructor and released in Dispose.
		/// </summary>
		private k_DbSharedConnectionSource mk_SharedConnectionSource;
		
		/// <summary>
		/// The path is concatenated as-is, so "/data/c.db" gives "Data
		/// Source=/data/c.db;Version=3;New=True;Cache Size=1000;".
		/// </summary>
		public static string MakeConnectionString(string as_DatabaseFullName) {
			string ls_ConnectionString = "Data Source=" + as_DatabaseFullName + ";Version=3;New=True;Cache Size=1000;";
			return ls_ConnectionString;
		}

		public static k_SQLiteContentManager CreateFromDatabasePath(string as_DatabaseFullName) {
			string ls_ConnectionString = MakeConnectionString(as_DatabaseFullName);
			// No storage directory is passed; the base receives null.
			return new k_SQLiteContentManager(ls_ConnectionString, null);
		}

		public k_SQLiteContentManager(string as_ConnectionString, string as_StorageDirectory) 
			: base(System.Data.SQLite.SQLiteFactory.Instance, as_ConnectionString, as_StorageDirectory) {
			// The shared source must be assigned before CreateDatabase, because CreateDatabase
			// reaches it through GetConnectionSource.
			mk_SharedConnectionSource = new k_DbSharedConnectionSource(OpenConnection());
			CreateDatabase();
		}

		internal override IDbConnectionSource GetConnectionSource() {
			// Open is called on each request because callers such as CreateDatabase dispose the
			// source in a using block after use.
			mk_SharedConnectionSource.Open();
			return mk_SharedConnectionSource;
		}

		public override void CreateDatabase() {
			using (IDbConnectionSource lk_ConnectionSource = GetConnectionSource()) {
				// Any exception from the statements below is caught and dropped, so the
				// constructor returns even when setup fails partway.
				try {
					string ls_Query = "PRAGMA temp_store = MEMORY";
					System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
					lk_Command.Connection = lk_ConnectionSource.Connection;
					lk_Command.ExecuteNonQuery();

					ls_Query = "PRAGMA page_size=4096";
					lk_Command = CreateCommand(ls_Query);
					lk_Command.Connection = lk_ConnectionSource.Connection;
					lk_Command.ExecuteNonQuery();

					ls_Query = "PRAGMA auto_vacuum = 1";
					lk_Command = CreateCommand(ls_Query);
					lk_Command.Connection = lk_ConnectionSource.Connection;

					ls_Query = "PRAGMA synchronous = NORMAL";
					lk_Command = CreateCommand(ls_Query);
					lk_Command.Connection = lk_ConnectionSource.Connection;
					lk_Command.ExecuteNonQuery();
					
					// AUTOINCREMENT makes SQLite record the highest Idx issued in sqlite_sequence,
					// which CreateSelectIdentityCommand reads.
					ls_Query = @"CREATE TABLE IF NOT EXISTS tblContentInfo (Idx INTEGER PRIMARY KEY AUTOINCREMENT, 
	Ri NVARCHAR(260) NOT NULL, 
	Size INTEGER NOT NULL, 
	ChecksumType INTEGER, 
	Checksum BLOB, 
	BlockSize INTEGER, 
	BlockChecksumType INTEGER, 
	BlockChecksums BLOB)";
					lk_Command = CreateCommand(ls_Query);
					lk_Command.Connection = lk_ConnectionSource.Connection;
					lk_Command.ExecuteNonQuery();

					// Idx here has no autoincrement; CreateInsertStateCommand sets it to the
					// matching tblContentInfo Idx, giving at most one state row per item.
					ls_Query = @"CREATE TABLE IF NOT EXISTS tblContentState (Idx INTEGER PRIMARY KEY, 
	FullName NVARCHAR(260), 
	FinishedMap BLOB)";
					lk_Command = CreateCommand(ls_Query);
					lk_Command.Connection = lk_ConnectionSource.Connection;
					lk_Command.ExecuteNonQuery();
				} catch (Exception) {
				}
			}		
		}

		protected override System.Data.Common.DbCommand CreateSelectIdxCommand(string as_Ri) {
			string ls_Query = "SELECT Idx FROM tblContentInfo WHERE Ri = ? LIMIT 1";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.String, as_Ri));
			return lk_Command;
		}

		protected override System.Data.Common.DbCommand CreateSelectIdentityCommand() {
			// Returns the last Idx issued for tblContentInfo, even if that row was later deleted;
			// before the first insert there is no row to return.
			string ls_Query = @"SELECT seq FROM sqlite_sequence WHERE name = 'tblContentInfo' LIMIT 1";
			return CreateCommand(ls_Query);
		}

		protected override System.Data.Common.DbCommand CreateSelectInfoCommand(string as_Ri) {
			// The LEFT JOIN keeps items that have no state row, with FullName and FinishedMap then
			// read as null.
			string ls_Query = @"SELECT ci.Idx, ci.Ri, ci.Size, ci.ChecksumType, ci.Checksum, ci.BlockSize, ci.BlockChecksumType, ci.BlockChecksums, cs.FullName, cs.FinishedMap
	FROM tblContentInfo ci LEFT JOIN tblContentState cs ON ci.Idx = cs.Idx 
	WHERE ci.Ri = ? LIMIT 1";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.String, as_Ri));
			return lk_Command;
		}

		protected override System.Data.Common.DbCommand CreateInsertInfoCommand(IContentInfo ak_ContentInfo) {
			// Parameters are positional, so the Add calls below must follow this column order
			// exactly.
			string ls_Query = "INSERT INTO tblContentInfo (Ri, Size, ChecksumType, Checksum, BlockSize, BlockChecksumType, BlockChecksums) VALUES (?, ?, ?, ?, ?, ?, ?)";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.String, ak_ContentInfo.Ri));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int64, ak_ContentInfo.Size));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int32, ak_ContentInfo.ChecksumType));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Object, ak_ContentInfo.Checksum));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.UInt32, ak_ContentInfo.BlockSize));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int32, ak_ContentInfo.BlockChecksumType));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Object, ak_ContentInfo.BlockChecksums));
			return lk_Command;
		}

		protected override System.Data.Common.DbCommand CreateDeleteInfoCommand(int ai_Idx) {
			string ls_Query = "DELETE FROM tblContentInfo WHERE Idx = ?";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int32, ai_Idx));
			return lk_Command;
		}

		protected override System.Data.Common.DbCommand CreateInsertStateCommand(IContentInfo ak_ContentInfo, int ai_Idx) {
			string ls_Query = "INSERT INTO tblContentState (Idx, FullName, FinishedMap) VALUES (?, ?, ?)";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int32, ai_Idx));

			string ls_ContentPath = ak_ContentInfo.FilePath;
			// FullName is stored as null when the file path equals the Ri; for example both
			// "a/b.bin" store null.
			if (ls_ContentPath == ak_ContentInfo.Ri) {
				ls_ContentPath = null;
			}
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.String, ls_ContentPath));
			// ToArray stores the completed blocks as they are at the moment the command is built.
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Object, ak_ContentInfo.CompletedBlocks.ToArray()));
			return lk_Command;
		}

		protected override System.Data.Common.DbCommand CreateUpdateStateCommand(IContentInfo ak_ContentInfo, int ai_Idx) {
			string ls_Query = "UPDATE tblContentState SET FinishedMap = ? WHERE Idx = ?";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			// Positional order is FinishedMap first, then Idx for the WHERE clause.
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Object, ak_ContentInfo.CompletedBlocks.ToArray()));
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int32, ai_Idx));
			return lk_Command;
		}

		protected override System.Data.Common.DbCommand CreateDeleteStateCommand(int ai_Idx) {
			// Removes only the state row; the info row is removed separately by
			// CreateDeleteInfoCommand.
			string ls_Query = "DELETE FROM tblContentState WHERE Idx = ?";
			System.Data.Common.DbCommand lk_Command = CreateCommand(ls_Query);
			lk_Command.Parameters.Add(CreateParameter(System.Data.DbType.Int32, ai_Idx));
			return lk_Command;
		}

		/// <summary>
		/// Releases the shared connection source created in the constructor.
		/// </summary>
		public void Dispose() {
			mk_SharedConnectionSource.Dispose();
		}
	}
}
