using System;
using System.Diagnostics;
using System.IO;

namespace Dralevio.Longinus.ConfigEditor.ScreenSavers
{
	/// <summary>
	/// A screen saver (.scr) of the system folder.
	/// </summary>
	public class ScreenSaverInfo : IDisposable
	{
		private Process _process;

		public ScreenSaverInfo(string path)
		{
			Path = path;
			// The program's file description; without one (not a Windows program) the file name.
			try
			{
				Name = FileVersionInfo.GetVersionInfo(path).FileDescription;
			}
			catch (Exception)
			{
			}
			if (String.IsNullOrEmpty(Name))
				Name = System.IO.Path.GetFileNameWithoutExtension(path);
		}

		public string Path { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// Opens the screen saver's settings ("/c"), ending the run started before.
		/// </summary>
		public void Run()
		{
			Dispose();
			_process = Process.Start(new ProcessStartInfo(Path, "/c") { UseShellExecute = false });
		}

		public void Dispose()
		{
			if (_process != null && !_process.HasExited)
				_process.Kill();
			_process = null;
		}
	}
}
