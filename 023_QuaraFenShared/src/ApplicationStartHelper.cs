/*
 * Holds process-wide mode flags and shuts the WPF application down by queuing Shutdown with an
 * exit code on a given dispatcher rather than calling it inline.
 */
using System.Windows;
using System.Windows.Threading;

namespace QuaraFen.Shared
{
	public static class ApplicationStartHelper
	{
		public static bool IsPreviewMode = false;
		public static bool IsScreensaverMode = false;

		public static void ExitApplication(Dispatcher dispatcher, int exitCode = 0)
		{
			dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() => { Application.Current.Shutdown(exitCode); }));
		}
	}
}
