using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common.Serialization;

namespace Dralevio.Data.Collections.SpecializedT
{
	/// <summary>
	/// Creates blackboards that are stored in database, using <see cref="k_FormatterBinarySerializer" /> by default
	/// for storage.
	/// </summary>
	public class k_ServerMultiBlackboardManager : k_MultiBlackboardManagerBase
	{
		#region Construction and destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="k_ServerMultiBlackboardManager" /> class.
		/// </summary>
		/// <param name="ak_ProviderFactory">Specific DB provider factory.</param>
		/// <param name="as_ConnectionString">Connection string.</param>
		/// <param name="as_KeyTableName">Blackboard key table name (usually "tblBlackboardKey").</param>
		/// <param name="as_ValueTableName">Blackboard value table name (usually "tblBlackboardValue").</param>
		/// <param name="ak_SerializerFactory">An <see cref="ISerializerFactory" />.</param>
		/// <param name="ak_CompressFunc">Compression function.</param>
		/// <param name="ak_DecompressFunc">Decompression function.</param>
		/// <param name="as_TrackedBoardsPrefix">The prefix for tracked boards.</param>
		public k_ServerMultiBlackboardManager(DbProviderFactory ak_ProviderFactory, string as_ConnectionString,
				string as_KeyTableName, string as_ValueTableName, ISerializerFactory ak_SerializerFactory,
				Func<byte[], byte[]> ak_CompressFunc, Func<byte[], byte[]> ak_DecompressFunc,
				string as_TrackedBoardsPrefix)
			: base (as_TrackedBoardsPrefix)
		{
			if (string.IsNullOrEmpty(as_ValueTableName))
				{ throw new ArgumentNullException("as_ValueTableName"); }
			if (ak_SerializerFactory == null)
				{ throw new ArgumentNullException("ak_SerializerFactory"); }

			// A single key table object is shared by every board this manager creates. Its
			// constructor validates the provider, the connection string and the key table name.
			mk_Keys = new k_ServerDataBlackboardKeys(ak_ProviderFactory, as_ConnectionString, as_KeyTableName);
			ValueTableName = as_ValueTableName;
			mk_SerializerFactory = ak_SerializerFactory;
			mk_CompressFunc = ak_CompressFunc;
			mk_DecompressFunc = ak_DecompressFunc;

			// All keys are preloaded so lookups mostly hit the cache. This opens a connection, so
			// construction fails when the database cannot be reached.
			mk_Keys.LoadAll();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_ServerMultiBlackboardManager" /> class.
		/// </summary>
		/// <param name="ak_ProviderFactory">Specific DB provider factory.</param>
		/// <param name="as_ConnectionString">Connection string.</param>
		/// <param name="as_KeyTableName">Blackboard key table name.</param>
		/// <param name="as_ValueTableName">Blackboard value table name.</param>
		/// <param name="ak_SerializerFactory">An <see cref="ISerializerFactory" />.</param>
		public k_ServerMultiBlackboardManager(DbProviderFactory ak_ProviderFactory, string as_ConnectionString,
				string as_KeyTableName, string as_ValueTableName, ISerializerFactory ak_SerializerFactory)
			: this (ak_ProviderFactory, as_ConnectionString, as_KeyTableName, as_ValueTableName, ak_SerializerFactory,
				null, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_ServerMultiBlackboardManager" /> class.
		/// </summary>
		/// <param name="ak_ProviderFactory">Specific DB provider factory.</param>
		/// <param name="as_ConnectionString">Connection string.</param>
		/// <param name="as_TrackedBoardsPrefix">The prefix for tracked boards.</param>
		public k_ServerMultiBlackboardManager(DbProviderFactory ak_ProviderFactory, string as_ConnectionString,
				string as_TrackedBoardsPrefix)
			: this (ak_ProviderFactory, as_ConnectionString, "tblBlackboardKey", "tblBlackboardValue",
				k_SerializerFactory<k_FormatterBinarySerializer>.Instance, null, null, as_TrackedBoardsPrefix)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_ServerMultiBlackboardManager" /> class.
		/// </summary>
		/// <param name="ak_ProviderFactory">Specific DB provider factory.</param>
		/// <param name="as_ConnectionString">Connection string.</param>
		public k_ServerMultiBlackboardManager(DbProviderFactory ak_ProviderFactory, string as_ConnectionString)
			: this (ak_ProviderFactory, as_ConnectionString, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_ServerMultiBlackboardManager" /> class.
		/// </summary>
		/// <param name="as_ConnectionString">Connection string.</param>
		public k_ServerMultiBlackboardManager(string as_ConnectionString)
			: this (SqlClientFactory.Instance, as_ConnectionString)
		{
		}

		#endregion
		/// <summary>
		/// Opens an already prepared connection to the blackboard storage. The caller is expected to
		/// dispose the connection when it is made.
		/// </summary>
		/// <returns>An open connection.</returns>
		/// <exception cref="DbException">When the connection could not be opened.</exception>
		public DbConnection OpenConnection()
		{
			return mk_Keys.OpenConnection();
		}

		#region Abstract implementations

		/// <summary>
		/// Creates a new blackboard.
		/// </summary>
		/// <param name="ai_Id">The blackboard local identifier.</param>
		/// <param name="as_KeyPrefix">The key prefix.</param>
		/// <returns>Created blackboard.</returns>
		protected override IBlackboard Create(int ai_Id, string as_KeyPrefix)
		{
			return new k_ServerDataBlackboard(mk_Keys, ValueTableName, ai_Id, as_KeyPrefix, mk_SerializerFactory,
				mk_CompressFunc, mk_DecompressFunc);
		}

		/// <summary>
		/// Creates a new trackable blackboard.
		/// </summary>
		/// <param name="ai_Id">The blackboard local identifier.</param>
		/// <param name="as_KeyPrefix">The key prefix.</param>
		/// <returns>Created blackboard.</returns>
		protected override ITrackedBlackboard CreateTracked(int ai_Id, string as_KeyPrefix)
		{
			// Tracked boards need a non-empty prefix. An empty string is rejected with
			// ArgumentNullException as well.
			if (string.IsNullOrEmpty(as_KeyPrefix))
			{
				throw new ArgumentNullException("as_KeyPrefix",
					"Unable to track changes for root blackboard, specify non-trivial prefix");
			}
			return new k_TrackedServerDataBlackboard(mk_Keys, ValueTableName, ai_Id, as_KeyPrefix,
				mk_SerializerFactory, mk_CompressFunc, mk_DecompressFunc);
		}

		/// <summary>
		/// Gets the identifier of the blackboard.
		/// </summary>
		/// <param name="ak_Blackboard">The blackboard.</param>
		/// <returns>Blackboard identifier.</returns>
		public override int GetId(IBlackboard ak_Blackboard)
		{
			// Both Create and CreateTracked return k_ServerDataBlackboard instances, since the
			// tracked type derives from it. Any other IBlackboard passed here throws
			// InvalidCastException.
			return ((k_ServerDataBlackboard)ak_Blackboard).Id;
		}

		/// <summary>
		/// Enumerates all identifiers of blackboards from the values table. The method does not load
		/// identifiers without any values stored.
		/// </summary>
		/// <param name="ai_MinId">Minimal identifier.</param>
		/// <param name="ai_MaxId">Maximum identifier.</param>
		/// <returns>Used blackboard identifiers in the specified range.</returns>
		public override IEnumerable<int> GetUsedIds(int ai_MinId, int ai_MaxId)
		{
			List<int> lk_Result = new List<int>();
			using (DbConnection lk_Connection = OpenConnection())
			using (DbCommand lk_Command = lk_Connection.CreateCommand(
				"SELECT DISTINCT Id FROM " + ValueTableName + " WHERE (Id BETWEEN @MinId AND @MaxId)"))
			{
			  // Convert.ToInt32 below accepts whatever numeric type the Id column returns, and
			  // throws OverflowException for values outside the int range.
			  lk_Command.AddParameter("@MinId", (long)ai_MinId);
			  lk_Command.AddParameter("@MaxId", (long)ai_MaxId);
				using (DbDataReader lk_Reader = lk_Command.ExecuteReader())
				{
					while (lk_Reader.Read())
					{
						lk_Result.Add(Convert.ToInt32(lk_Reader.GetValue(0)));
					}
				}
			}
			return lk_Result;
		}
		#endregion
		/// <summary>
		/// Removes all unused keys.
		/// </summary>
		/// <returns>The number of rows affected.</returns>
		public int RemoveUnusedKeys()
		{
			// Passing true reloads the whole key cache after a purge instead of emptying it.
			return mk_Keys.RemoveUnusedKeys(ValueTableName, true);
		}

		protected readonly k_ServerDataBlackboardKeys mk_Keys;
		protected readonly ISerializerFactory mk_SerializerFactory;
		protected readonly Func<byte[], byte[]> mk_CompressFunc;
		protected readonly Func<byte[], byte[]> mk_DecompressFunc;
		public readonly string ValueTableName;
	}
}
