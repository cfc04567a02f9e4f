/*
 * Wraps a DbConnection as an IDbConnectionSource in two ways: a shared source that counts its
 * users with Interlocked and disposes the connection only when the count returns to zero, and a
 * plain source whose Dispose disposes the connection directly.
 */
using System.Security.Cryptography;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Threading;

namespace Dralevio.Longinus.Common.ContentManagement
{
	#region k_DbSharedConnectionSource

	internal class k_DbSharedConnectionSource : IDbConnectionSource
	{
		private readonly DbConnection mk_DbConnection;
		private int mi_ConnectionCount;

		public k_DbSharedConnectionSource(DbConnection ak_DbConnection)
		{
			mk_DbConnection = ak_DbConnection;
			// A connection that is already open counts as one user, so one Dispose with no Open
			// call disposes it.
			mi_ConnectionCount = (mk_DbConnection.State == ConnectionState.Open ? 1 : 0);
		}

		public void Open()
		{
			if (Interlocked.Increment(ref mi_ConnectionCount) == 1)
				mk_DbConnection.Open();
		}

		#region IDbConnectionSource Members

		public DbConnection Connection
		{
			get { return mk_DbConnection; }
		}

		public void Dispose()
		{
			// Example: from a count of 0, two Open calls give 1 then 2 and open only on the first;
			// two Dispose calls give 1 then 0 and dispose on the second.
			if (Interlocked.Decrement(ref mi_ConnectionCount) == 0)
				mk_DbConnection.Dispose();
		}

		#endregion
	}

	#endregion
	#region k_DbConnectionSource

	internal class k_DbConnectionSource : IDbConnectionSource
	{
		private readonly DbConnection mk_DbConnection;

		internal k_DbConnectionSource(DbConnection ak_DbConnection)
		{
			mk_DbConnection = ak_DbConnection;
		}

		#region IDbConnectionSource Members

		public DbConnection Connection
		{
			get { return mk_DbConnection; }
		}

		public void Dispose()
		{
			mk_DbConnection.Dispose();
		}

		#endregion
	}

	#endregion
}
