using System;
using System.Windows;
using System.Threading;
using System.Windows.Threading;

namespace QuaraFen.ScreensaverConfig
{
	/// <summary>
	/// Helps you to show a modeless wait dialog
	/// and process tasks in a separate thread
	/// at the same time.
	/// </summary>
	public class IndependentWaitDialog : IDisposable
	{
		WaitDialog waitDialog;

		/// <summary>
		/// Creates a new dialog with the given parent
		/// and message and then shows it.
		/// </summary>
		/// <param name="ak_Parent">The parent window.</param>
		/// <param name="as_Message">The message to show in the dialog.</param>
        public IndependentWaitDialog(Window ak_Parent, string as_Message, string as_Title)
        {
            waitDialog = new WaitDialog(as_Message, as_Title);

            // Set the parent so that the wait dialog has no taskbar presence and will
            // appear centered over its parent by default.
            waitDialog.Owner = ak_Parent;

            // We want to center manually, because centering doesn't work correctly
            // in a multi mon environment when using WindowStartupLocation.CenterOwner.
            if (ak_Parent != null)
            {
                // The point stores the vertical center in X and the horizontal center in Y; lines
                // below read them back the same way. A 400x600 parent at Top 100, Left 200 gives X
                // = 300, Y = 500.
                Point lk_ParentCenter = new Point(ak_Parent.Top + ak_Parent.Height / 2,
                    ak_Parent.Left + ak_Parent.Width / 2);
                waitDialog.Top = lk_ParentCenter.X - waitDialog.Height / 2;
                waitDialog.Left = lk_ParentCenter.Y - waitDialog.Width / 2;
            }
            else
            {
                // If no parent is set, then the dialog will be centered on the screen.
                waitDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
        
        /// <summary>
        /// Runs the given action in a separate thread.
        /// </summary>
        /// <param name="action">Action to run in a separate thread.</param>
		public void RunAction(Action action)
		{
            // Checked before the owner is disabled, so a null action leaves the parent window
            // usable.
            if (action == null)
                throw new ArgumentNullException("action");

            if (waitDialog.Owner != null)
                waitDialog.Owner.IsEnabled = false;
            // Written by the worker thread and read only after the frame ends, which happens after
            // the worker's finally block.
            Exception exInThread = null;

            // A modal or externally managed dispatcher frame
            DispatcherFrame frame = new DispatcherFrame();

            // This will be the worker thread
            Thread workerThread = new Thread(
                () =>
                {
                    try
                    {
                        action.Invoke();
                    }
                    catch (Exception ex)
                    {
                        exInThread = ex;
                    }
                    finally
                    {
                        // Force the frame to stop.
                        frame.Continue = false;
                    }
                });

            workerThread.Name = "";
            // WCF proxies or COM objects used by the action may need a single-threaded apartment;
            // the call is ignored if the state cannot be set.
            workerThread.TrySetApartmentState(ApartmentState.STA);

            // Open the wait dialog
            waitDialog.Show();

            // launch thread
            workerThread.Start();

            // Push frame to suspend user input and start dispatching methods from
            // the message queue on what was the main thread.  Our worker thread
            // will automatically unblock this when it is finished.
            Dispatcher.PushFrame(frame);

            // Re-enabled before rethrowing so a failing action never leaves the parent disabled.
            if (waitDialog.Owner != null)
                waitDialog.Owner.IsEnabled = true;
            if(exInThread != null)
            {
                // Rethrowing resets the stack trace, but the exception type is kept, so callers
                // can still catch FaultException<int>.
                throw exInThread;
            }
		}


		#region Implementation of IDisposable

		/// <summary>
		/// Closes the dialog; callers wrap the dialog in using so it closes whether RunAction
		/// succeeds or throws.
		/// </summary>
		public void Dispose()
		{
			waitDialog.Close();
		}

		#endregion
	}
}
