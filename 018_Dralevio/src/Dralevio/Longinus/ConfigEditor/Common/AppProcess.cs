namespace Dralevio.Longinus.ConfigEditor.Common
{
    using System;
    using System.Diagnostics;
    using System.Security;

    /// <summary>
    /// A program that the page starts and closes.
    /// </summary>
    public class AppProcess
    {
        private readonly Process _process;

        public AppProcess(string exePath, string arguments, string workingDirectory, bool useShellExec,
                          ProcessWindowStyle windowStyle, string userName, string domainName, string password)
        {
            var startInfo = new ProcessStartInfo(exePath, arguments ?? "")
            {
                WorkingDirectory = workingDirectory ?? "",
                UseShellExecute = useShellExec,
                WindowStyle = windowStyle
            };
            if (!String.IsNullOrEmpty(userName))
            {
                startInfo.UserName = userName;
                startInfo.Domain = domainName;
                startInfo.Password = new SecureString();
                foreach (char c in password ?? "")
                    startInfo.Password.AppendChar(c);
            }
            _process = new Process { StartInfo = startInfo };
        }

        public AppProcess(Process process)
        {
            if (process == null)
                throw new ArgumentNullException("process");
            _process = process;
        }

        /// <summary>
        /// Starts the program and waits up to the given seconds until it takes input; false when
        /// no new process started.
        /// </summary>
        public bool Start(int waitSeconds)
        {
            if (!_process.Start())
                return false;
            try
            {
                _process.WaitForInputIdle(waitSeconds * 1000);
            }
            catch (InvalidOperationException)
            {
                // a program without a window: nothing to wait for
            }
            return true;
        }

        /// <summary>
        /// Asks the program to close its main window and ends it when it does not within five
        /// seconds.
        /// </summary>
        public void Close()
        {
            if (_process.HasExited)
                return;
            if (!(_process.CloseMainWindow() && _process.WaitForExit(5000)))
                _process.Kill();
            _process.WaitForExit();
        }
    }
}
