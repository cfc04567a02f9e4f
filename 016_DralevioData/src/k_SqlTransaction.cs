using System.Data.SqlClient;

namespace Dralevio.Data
{
	/// <summary>
	/// Resi SQL 2000 transakce, na pripojeni vytvari specialni TransactionManager,
	/// vyuziva metody manageru a pracuje s aktualni transakci
	/// </summary>
	public class k_SqlTransaction : k_SqlCon
	{
		protected bool mb_Completed; // Vystup po dispose (protected ale bez property, pisuci tridy by si mely dopsat svoje)
		private bool mb_Disposed; // Skutecny status

		public k_SqlTransaction():this(false)
		{
		}

		public k_SqlTransaction(bool ab_ManualBegin)
		{
			// This starts out true, meaning no open transaction, so that Begin actually starts
			// one.
			mb_Completed = true;

			if(!ab_ManualBegin)
			{
				try
				{
					Begin();
				}
				catch
				{
					Dispose(true);
					throw;
				}
			}
		}

		public void Begin()
		{
			if( mb_Completed )
			{
				// Begin does nothing while a transaction is open, so nested calls on one object do
				// not start a second transaction.
				mk_Manager.StartTransaction();
				mb_Completed = false;
			}
		}

		public void Commit()
		{
			if( !mb_Completed )
			{
				// The flag is set before ending, so a failing EndTransaction is not retried by
				// Dispose as a rollback.
				mb_Completed = true;
				mk_Manager.EndTransaction( true );
			}
		}

		public void Rollback()
		{
			if ( !mb_Completed )
			{
				mb_Completed = true;
				mk_Manager.EndTransaction( false );
			}
		}

		protected override void Dispose( bool ab_Disposing )
		{
			try
			{
				if(!mb_Disposed)
				{
					// Dispose rolls back any uncommitted work, but only when called explicitly,
					// never from a finalizer. Repeated disposal does nothing more.
					if ( ab_Disposing && !mb_Completed )
						Rollback();
				}
				mb_Disposed=true;
			}
			finally
			{
				// The connection is released even if the rollback throws.
				base.Dispose (ab_Disposing);
			}
		}
	}
}
