using System;
using System.Data.Common;
using System.Globalization;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common;
using Dralevio.Common.Serialization;

namespace Dralevio.Data.Collections.SpecializedT
{
	/// <summary>
	/// Data blackboard (usually in database) implementation of <see cref="ITrackedBlackboard"/>.
	/// </summary>
	public class k_TrackedServerDataBlackboard : k_ServerDataBlackboard, ITrackedBlackboard
	{
		#region Construction and destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="k_TrackedServerDataBlackboard" /> class.
		/// </summary>
		/// <param name="ak_KeyIndexTable">An existing <see cref="k_ServerDataBlackboardKeys" />.</param>
		/// <param name="as_ValueTableName">Blackboard value table name.</param>
		/// <param name="ai_Id">Blackboard local identifier.</param>
		/// <param name="as_KeyPrefix">Blackboard key prefix (required for tracked blackboards).</param>
		/// <param name="ak_SerializerFactory">An <see cref="ISerializerFactory" />.</param>
		/// <param name="ak_CompressFunc">Value compress function.</param>
		/// <param name="ak_DecompressFunc">Value decompress function.</param>
		internal k_TrackedServerDataBlackboard(k_ServerDataBlackboardKeys ak_KeyIndexTable, string as_ValueTableName,
				int ai_Id, string as_KeyPrefix, ISerializerFactory ak_SerializerFactory,
				Func<byte[], byte[]> ak_CompressFunc, Func<byte[], byte[]> ak_DecompressFunc)
			: base (ak_KeyIndexTable, as_ValueTableName, ai_Id, as_KeyPrefix, ak_SerializerFactory, ak_CompressFunc,
				ak_DecompressFunc)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_TrackedServerDataBlackboard" /> class.
		/// </summary>
		/// <param name="ak_KeyIndexTable">An existing <see cref="k_ServerDataBlackboardKeys" />.</param>
		/// <param name="as_ValueTableName">Blackboard value table name.</param>
		/// <param name="ai_Id">Blackboard local identifier.</param>
		/// <param name="as_KeyPrefix">Blackboard key prefix (required for tracked blackboards).</param>
		/// <param name="ak_SerializerFactory">An <see cref="ISerializerFactory" />.</param>
		internal k_TrackedServerDataBlackboard(k_ServerDataBlackboardKeys ak_KeyIndexTable, string as_ValueTableName,
				int ai_Id, string as_KeyPrefix, ISerializerFactory ak_SerializerFactory)
			: this (ak_KeyIndexTable, as_ValueTableName, ai_Id, as_KeyPrefix, ak_SerializerFactory, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_TrackedServerDataBlackboard" /> class.
		/// </summary>
		/// <param name="ak_ProviderFactory">Specific DB provider factory.</param>
		/// <param name="as_ConnectionString">Connection string.</param>
		/// <param name="as_KeyTableName">Blackboard key table name.</param>
		/// <param name="as_ValueTableName">Blackboard value table name.</param>
		/// <param name="ai_Id">Blackboard identifier.</param>
		/// <param name="as_KeyPrefix">Blackboard key prefix (required for tracked blackboards).</param>
		/// <param name="ak_SerializerFactory">An <see cref="ISerializerFactory" />.</param>
		public k_TrackedServerDataBlackboard(DbProviderFactory ak_ProviderFactory, string as_ConnectionString,
				string as_KeyTableName, string as_ValueTableName, int ai_Id, string as_KeyPrefix,
				ISerializerFactory ak_SerializerFactory)
			: base (ak_ProviderFactory, as_ConnectionString, as_KeyTableName, as_ValueTableName, ai_Id, as_KeyPrefix,
				ak_SerializerFactory)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="k_TrackedServerDataBlackboard" /> class.
		/// </summary>
		/// <param name="ak_ProviderFactory">Specific DB provider factory.</param>
		/// <param name="as_ConnectionString">Connection string.</param>
		/// <param name="ai_Id">Blackboard identifier.</param>
		/// <param name="as_KeyPrefix">Blackboard key prefix (required for tracked blackboards).</param>
		public k_TrackedServerDataBlackboard(DbProviderFactory ak_ProviderFactory, string as_ConnectionString,
				int ai_Id, string as_KeyPrefix)
			: base (ak_ProviderFactory, as_ConnectionString, ai_Id, as_KeyPrefix)
		{
		}

		#endregion

		/// <summary>
		/// Adds an element with the provided key and value to the <see cref="k_TrackedServerDataBlackboard"/>.
		/// </summary>
		/// <param name="as_Key">The key of the element to add.</param>
		/// <param name="ar_Item">The value of the element to add.</param>
		/// <exception cref="T:System.ArgumentException">An element with the same key already exists in the <see cref="k_TrackedServerDataBlackboard"/>.
		/// </exception>
		public void Add(string as_Key, r_Expirable ar_Item)
		{
			// Set would overwrite an existing entry, so the key is checked first to honour the
			// duplicate-key contract of Add.
			if (ContainsKey(as_Key))
			{
				throw new ArgumentException("Duplicate key");
			}
			Set(as_Key, ar_Item);
		}

		#region Override methods

		/// <summary>
		/// Creates a command which nullifies blackboard item.
		/// </summary>
		/// <param name="as_Key">The key.</param>
		/// <returns>A <see cref="DbCommand" /> or <c>null</c> if the command is not supported.</returns>
		protected override DbCommand CreateDeleteCommand(string as_Key)
		{
			int li_KeyIdx;
			// Returns null when the key text has no index: no value row can refer to a key that is
			// not in the key table.
			if (!mk_KeyIndexTable.TryGet(as_Key, out li_KeyIdx))
				{ return null; }

			// Tracked boards keep the row and blank it instead of deleting it. ValueType 255 marks
			// a removed entry, and the filter skips rows that are already blank or already
			// expired, so running the command twice changes nothing the second time.
			DbCommand lk_Command = ProviderFactory.CreateCommand("UPDATE " + TableName +
				" SET Value = NULL, ValueType = 255, ExpirationDate = @ExpirationDate" +
				" WHERE Key_Idx = @Key_Idx AND Id = @Id AND ValueType <> 255 AND ExpirationDate >= @MinExpirationDate");

			lk_Command.AddParameter("@Key_Idx", li_KeyIdx);
			lk_Command.AddParameter("@Id", Id);
			// The cutoff is taken in UTC, so stored expiration dates must also be UTC for the
			// comparison to mean "still live".
			lk_Command.AddParameter("@MinExpirationDate", DateTime.UtcNow);
			// Blank rows get the never-expired time so that the "< now" test in
			// CreateDeleteExpiredCommand never matches them again.
			lk_Command.AddParameter("@ExpirationDate", r_Expirable.NeverExpiredTime);

			return lk_Command;
		}

		/// <summary>
		/// Creates a command which nullifies blackboard items.
		/// </summary>
		/// <param name="as_KeySearchPattern">The key search pattern (e.g. "abc" or "abc/" or "abc/def").</param>
		/// <returns>A <see cref="DbCommand" /> or <c>null</c> if the command is not supported.</returns>
		protected override DbCommand CreateDeleteAllCommand(string as_KeySearchPattern)
		{
			bool lb_UsesLike, lb_IsExactPattern;
			// A key filter is appended only when the converted pattern is non-null and not exact.
			// Otherwise every live entry of this board is blanked.
			as_KeySearchPattern = ConvertSearchPattern(as_KeySearchPattern, out lb_UsesLike, out lb_IsExactPattern);
			// UPDATE ... FROM with a JOIN is SQL Server syntax. The join to the key table exists
			// only so the filter can test the key text.
			DbCommand lk_Command = ProviderFactory.CreateCommand("UPDATE " + TableName +
				" SET Value = NULL, ValueType = 255, ExpirationDate = @ExpirationDate" +
				" FROM " + TableName + " v INNER JOIN " + mk_KeyIndexTable.TableName + " k ON v.Key_Idx = k.Idx" +
				" WHERE v.Id = @Id AND v.ValueType <> 255 AND v.ExpirationDate >= @MinExpirationDate");

			lk_Command.AddParameter("@ExpirationDate", r_Expirable.NeverExpiredTime);
			lk_Command.AddParameter("@Id", Id);
			lk_Command.AddParameter("@MinExpirationDate", DateTime.UtcNow);
			if (as_KeySearchPattern != null && !lb_IsExactPattern)
			{
				// With ESCAPE '/', any literal '%', '_' or '[' in the converted pattern must be
				// preceded by '/' to match itself.
				lk_Command.CommandText += lb_UsesLike ? " AND k.[Key] LIKE @Key ESCAPE '/'" : " AND k.[Key] = @Key";
				lk_Command.AddParameter("@Key", as_KeySearchPattern);
			}

			return lk_Command;
		}

		/// <summary>
		/// Creates a command which nullifies blackboard items across multiple identifiers.
		/// </summary>
		/// <param name="ak_Ids">The identifiers to remove elements from.</param>
		/// <param name="as_Key">The key.</param>
		/// <returns>A <see cref="DbCommand" /> or <c>null</c> if the command is not supported.</returns>
		protected override DbCommand CreateDeleteMultipleCommand(System.Collections.Generic.IEnumerable<int> ak_Ids,
				string as_Key)
		{
			int li_KeyIdx;
			if (!mk_KeyIndexTable.TryGet(as_Key, out li_KeyIdx))
				{ return null; }

			// Ids are formatted with the invariant culture and inlined into the IN list. An int
			// then yields only digits and '-', e.g. -5 becomes "-5" whatever the current culture.
			string[] lk_Ids =
				System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ak_Ids,
					ai_Id => ai_Id.ToString(NumberFormatInfo.InvariantInfo)));
			// An empty id list would produce "IN ()", which is not valid SQL, so no command is
			// built.
			if (lk_Ids.Length == 0) { return null; }

			// There is no @Id parameter here. The IN list alone selects the boards, so rows of
			// boards other than this one are blanked too.
			DbCommand lk_Command =
				ProviderFactory.CreateCommand("UPDATE " + TableName +
					" SET Value = NULL, ValueType = 255, ExpirationDate = @ExpirationDate" +
					" WHERE Key_Idx = @Key_Idx AND ValueType <> 255 AND ExpirationDate >= @MinExpirationDate AND Id IN (" +
					string.Join(",", lk_Ids) + ")");

			lk_Command.AddParameter("@ExpirationDate", r_Expirable.NeverExpiredTime);
			lk_Command.AddParameter("@Key_Idx", li_KeyIdx);
			lk_Command.AddParameter("@MinExpirationDate", DateTime.UtcNow);

			return lk_Command;
		}

		/// <summary>
		/// Creates a command which nullifies blackboard items across multiple identifiers.
		/// </summary>
		/// <param name="ak_Ids">The identifiers to remove elements from.</param>
		/// <param name="as_KeySearchPattern">The key search pattern (e.g. "abc" or "abc/" or "abc/def").</param>
		/// <returns>A <see cref="DbCommand" /> or <c>null</c> if the command is not supported.</returns>
		protected override DbCommand CreateDeleteAllMultipleCommand(System.Collections.Generic.IEnumerable<int> ak_Ids,
				string as_KeySearchPattern)
		{
			bool lb_UsesLike, lb_IsExactPattern;
			as_KeySearchPattern = ConvertSearchPattern(as_KeySearchPattern, out lb_UsesLike, out lb_IsExactPattern);
			string[] lk_Ids =
				System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ak_Ids,
					ai_Id => ai_Id.ToString(NumberFormatInfo.InvariantInfo)));
			if (lk_Ids.Length == 0) { return null; }

			// As in CreateDeleteMultipleCommand, the IN list replaces the single-board filter.
			DbCommand lk_Command =
				ProviderFactory.CreateCommand("UPDATE " + TableName +
					" SET Value = NULL, ValueType = 255, ExpirationDate = @ExpirationDate" +
					" FROM " + TableName + " v INNER JOIN " + mk_KeyIndexTable.TableName + " k ON v.Key_Idx = k.Idx" +
					" WHERE v.ValueType <> 255 AND v.ExpirationDate >= @MinExpirationDate AND v.Id IN (" +
					string.Join(",", lk_Ids) + ")");

			lk_Command.AddParameter("@ExpirationDate", r_Expirable.NeverExpiredTime);
			lk_Command.AddParameter("@MinExpirationDate", DateTime.UtcNow);
			if (as_KeySearchPattern != null && !lb_IsExactPattern)
			{
				lk_Command.CommandText += lb_UsesLike ? " AND k.[Key] LIKE @Key ESCAPE '/'" : " AND k.[Key] = @Key";
				lk_Command.AddParameter("@Key", as_KeySearchPattern);
			}

			return lk_Command;
		}

		/// <summary>
		/// Creates a command which nullifies blackboard items.
		/// </summary>
		/// <param name="as_KeySearchPattern">The key search pattern (e.g. "abc" or "abc/" or "abc/def").</param>
		/// <returns>A <see cref="DbCommand" /> or <c>null</c> if the command is not supported.</returns>
		protected override DbCommand CreateDeleteExpiredCommand(string as_KeySearchPattern)
		{
			bool lb_UsesLike, lb_IsExactPattern;
			as_KeySearchPattern = ConvertSearchPattern(as_KeySearchPattern, out lb_UsesLike, out lb_IsExactPattern);
			// This is the inverse of the delete filter: only rows whose expiration is already past
			// are blanked. They then receive the never-expired time, so a later run skips them.
			DbCommand lk_Command = ProviderFactory.CreateCommand("UPDATE " + TableName +
				" SET Value = NULL, ValueType = 255, ExpirationDate = @ExpirationDate" +
				" FROM " + TableName + " v INNER JOIN " + mk_KeyIndexTable.TableName + " k ON v.Key_Idx = k.Idx" +
				" WHERE v.Id = @Id AND v.ValueType <> 255 AND v.ExpirationDate < @MaxExpirationDate");

			lk_Command.AddParameter("@ExpirationDate", r_Expirable.NeverExpiredTime);
			lk_Command.AddParameter("@Id", Id);
			lk_Command.AddParameter("@MaxExpirationDate", DateTime.UtcNow);
			if (as_KeySearchPattern != null && !lb_IsExactPattern)
			{
				lk_Command.CommandText += lb_UsesLike ? " AND k.[Key] LIKE @Key ESCAPE '/'" : " AND k.[Key] = @Key";
				lk_Command.AddParameter("@Key", as_KeySearchPattern);
			}

			return lk_Command;
		}

		#endregion
	}
}
