namespace Dralevio.Data {
	using System;
	using System.Data.SqlClient;


	/// <summary>
	///  Main class for connecting to the database
	///  - wrapper for SqlConnection delegation
	///  ("using")
	/// </summary>
	public class k_SqlCon : IDisposable {

		internal k_TransactionManager mk_Manager;
		/// <summary>
		/// Strongly typed reference to internal object of class,
		/// for visibility/usage of typical properties/methods,
		/// like ConnectionString, Exec(), Close(), Dispose(), etc.
		/// </summary>
		public readonly SqlConnection Connection;

		public SqlTransaction CurrentTransaction { get { return mk_Manager.CurrentTransaction; } }


		public k_SqlCon() {
			mk_Manager = k_TransactionManager.Instance;
			// Dispose closes this through the manager, not directly.
			Connection = mk_Manager.OpenConnection();
		}

		~k_SqlCon() { Dispose(false); }


		// Enforce disposal of resources
		private bool mb_Disposed;

		protected virtual void Dispose(bool ab_Disposing) {
			if (!mb_Disposed) {
				// The finalizer passes false, so the manager is not touched then; the flag makes
				// repeated Dispose calls close the connection only once.
				if (ab_Disposing) {
					// Dispose of managed releases.
					mk_Manager.CloseConnection();
				}
			}
			mb_Disposed = true;
		}

		public void Dispose() {
			Dispose(true);
			// Take yourself off of the Finalization queue.
			GC.SuppressFinalize(this);
		}


		/// <summary> Creates command, with already set connection </summary>
		public SqlCommand CreateCommand() {
			return CreateCommand(null);
		}


		/// <summary> Prepares command within transaction environment </summary>
		public void PrepareCommand(SqlCommand ak_Command) {
			ak_Command.Connection = this.Connection;
			ak_Command.Transaction = mk_Manager.CurrentTransaction;
		}


		/// <summary> Create command within transaction environment </summary>
		public SqlCommand CreateCommand(string as_Text) {
			SqlCommand lk_Command = new SqlCommand();
			lk_Command.Connection = this.Connection;
			// The transaction is read once here, so a command created before a transaction begins
			// does not join it later.
			lk_Command.Transaction = mk_Manager.CurrentTransaction;
			// Null leaves CommandText unset for the caller to fill in.
			if (as_Text != null)
				lk_Command.CommandText = as_Text;
			return lk_Command;
		}

	}
}
