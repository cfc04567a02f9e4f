/*
 * Wraps the local machine's file, drive, dialog, web and process operations behind one object, and
 * passes many paths through the injected IEnvironmentDescription before use. A drive list is
 * filled on first use and kept in _drives. Subscribing to DriveAdded or DriveRemoved hooks
 * k_SystemEvents.VolumeListChanged, whose callback edits that list in place so the newest drive
 * sits last; the LastInserted properties rely on that order. The Browse methods show Windows Forms
 * dialogs and return null or false when the user cancels. The upload, download and process helpers
 * build WebClient, WebRequest and Process calls, and StartAppWithParams splits a whole command
 * line with CommandLineToArgs and re-quotes the tail with QuoteArgument.
 */
namespace Dralevio.Longinus.ConfigEditor.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Web;
    using System.Windows.Forms;
    using Dralevio.Client.Configuration;
    using Dralevio.Common;
    using Dralevio.Common.Diagnostics;
    using Dralevio.Common.FileSystem;

    public class FileSystem : k_LocalFileSystem
    {
        /// <summary>
        /// Supplies ExpandPath and SystemDirectory; it is set once in the constructor, which
        /// rejects null.
        /// </summary>
        private readonly IEnvironmentDescription _environment;
        
        /// <summary>
        /// Cached drive snapshot. Null means the next read of Drives calls DriveInfo.GetDrives
        /// again; OnVolumeListChanged edits it in place and appends added drives at the end.
        /// </summary>
        private List<DriveInfo> _drives;
        /// <summary>
        /// True while this object listens to k_SystemEvents.VolumeListChanged; the LastInserted
        /// properties return null whenever it is false.
        /// </summary>
        private bool _driveListChangesMonitored;
        /// <summary>
        /// Backing delegates for DriveAdded and DriveRemoved; both being null is the test for
        /// whether the volume subscription must be made or dropped.
        /// </summary>
        private Action<DriveInfo> _driveAdded;
        private Action<DriveInfo> _driveRemoved;
        
        
        /// <summary>
        /// Win32 command-line splitter, called only by CommandLineToArgs, which frees the array it
        /// returns.
        /// </summary>
        [DllImport("shell32.dll", SetLastError = true)]
        static extern IntPtr CommandLineToArgvW(
                [MarshalAs(UnmanagedType.LPWStr)]
                string lpCmdLine, out int pNumArgs);

        public FileSystem(IEnvironmentDescription environment)
        {
            if (environment == null)
                throw new ArgumentNullException("environment");
            
            _environment = environment;
        }

        /// <summary>
        /// Drops the static volume-change subscription if the flag still marks it as active.
        /// </summary>
        ~FileSystem()
        {
            if (_driveListChangesMonitored)
                k_SystemEvents.VolumeListChanged -= OnVolumeListChanged;
        }

        /// <summary>
        /// Clearing the cache makes the next Drives read take a fresh snapshot and discards any
        /// edits made by OnVolumeListChanged.
        /// </summary>
        public void RefreshDrives()
        {
            _drives = null;
        }

        internal List<DriveInfo> Drives
        {
            // Filled on first use; the same list instance is then returned and mutated by
            // OnVolumeListChanged until RefreshDrives clears it.
            get { return _drives ?? (_drives = new List<DriveInfo>(DriveInfo.GetDrives())); }
        }

        public IEnumerable DriveList
        {
            // Sorted by Name, so C:\ comes before D:\ whatever order the cached list holds.
            get { return Drives.OrderBy(d => d.Name).ToArrayList(); }
        }

        public DriveInfo LastRemovableDrive
        {
            // Skips drives that are not ready, such as an empty card reader, and returns null when
            // none match. Because added drives are appended, the last match is the most recently
            // inserted one while monitoring is on.
            get { return Drives.LastOrDefault(d => d.IsReady && d.DriveType == DriveType.Removable); }
        }

        public DriveInfo LastInsertedRemovableDrive
        {
            // Without monitoring, the list order comes only from GetDrives and says nothing about
            // insertion, so null is returned instead.
            get { return _driveListChangesMonitored ? LastRemovableDrive : null; }
        }

        public DriveInfo LastCDRomDrive
        {
            // Same rule as LastRemovableDrive, applied to optical drives that hold media.
            get { return Drives.LastOrDefault(d => d.IsReady && d.DriveType == DriveType.CDRom); }
        }

        public DriveInfo LastInsertedCDRomDrive
        {
            get { return _driveListChangesMonitored ? LastCDRomDrive : null; }
        }

        public DriveInfo LastFixedDrive
        {
            get { return Drives.LastOrDefault(d => d.IsReady && d.DriveType == DriveType.Fixed); }
        }

        public bool DriveListChangesMonitored
        {
            get
            {
                return _driveListChangesMonitored;
            }
            
            // Setting true adds a no-op DriveAdded handler, whose add accessor subscribes to
            // volume changes if no other handler exists. Setting false removes that handler, and
            // the subscription is dropped once no DriveAdded or DriveRemoved handler remains.
            // Repeating the current value does nothing, so the no-op handler is never added twice.
            set
            {
                if (_driveListChangesMonitored == value)
                    return;
                
                _driveListChangesMonitored = value;
                
                if (value)
                    DriveAdded += _DummyDriveHandler;
                else
                    DriveAdded -= _DummyDriveHandler;
            }
        }
        
        /// <summary>
        /// Empty target that exists only to hold a DriveAdded registration for the
        /// DriveListChangesMonitored setter.
        /// </summary>
        private void _DummyDriveHandler(DriveInfo _)
        {
        }
        
        public event Action<DriveInfo> DriveAdded
        {
            add
            {
                // The registration check looks for an empty handler set, so it must run before the
                // new handler is stored; only the first handler across both events subscribes to
                // k_SystemEvents.
                RegisterDrivesChangeNotification();
                _driveAdded += value;
            }
            
            remove
            {
                // Removal happens first so the unregister check sees the handler set without this
                // handler; it unsubscribes only when the last handler of either event is gone.
                _driveAdded -= value;
                UnregisterDrivesChangeNotification();
            }
        }

        /// <summary>
        /// Uses the same subscribe-on-first, unsubscribe-on-last scheme as DriveAdded, sharing the
        /// single k_SystemEvents subscription.
        /// </summary>
        public event Action<DriveInfo> DriveRemoved
        {
            add
            {
                RegisterDrivesChangeNotification();
                _driveRemoved += value;
            }
            
            remove
            {
                _driveRemoved -= value;
                UnregisterDrivesChangeNotification();
            }
        }

        private void RegisterDrivesChangeNotification()
        {
            if (_driveAdded == null && _driveRemoved == null)
            {
                _driveListChangesMonitored = true;
                
                // The subscription is still made when monitoring is off. Only a trace warning is
                // written, and no notifications arrive until monitoring starts.
                if (!k_SystemEvents.IsMonitoring)
                {
                    Trace.TraceWarning(
                            "System events are not monitored, volume change notifications don't work. Call k_SystemEvents.StartMonitoring to enable notifications.");
                }

                k_SystemEvents.VolumeListChanged += OnVolumeListChanged;
            }
        }

        private void UnregisterDrivesChangeNotification()
        {
            if (_driveAdded == null && _driveRemoved == null)
            {
                _driveListChangesMonitored = false;
                k_SystemEvents.VolumeListChanged -= OnVolumeListChanged;
            }
        }

        /// <summary>
        /// Keeps the cached list in step with a volume change. Any entry with the same name is
        /// removed; for an arrival a fresh DriveInfo is appended at the end and then DriveAdded
        /// fires, while for a removal only DriveRemoved fires. The media and network flags are not
        /// consulted, and true is returned in every case.
        /// </summary>
        private bool OnVolumeListChanged(bool added, bool isMediaInDrive, bool isNetwork, char volumeLetter)
        {
            // A single letter such as 'E' yields a DriveInfo named E:\, which matches the names
            // produced by GetDrives.
            DriveInfo drive = new DriveInfo(volumeLetter.ToString());
            
            // Reading Drives here fills the cache first if it was empty; if that fresh snapshot
            // already holds the new drive, removing it before re-adding keeps it from appearing
            // twice.
            int driveIndex = Drives.FindLastIndex(d => d.Name == drive.Name);
            
            if (driveIndex != -1)
                Drives.RemoveAt(driveIndex);

            if (added)
            {
                Drives.Add(drive);
                
                if (_driveAdded != null)
                    _driveAdded(drive);
            }
            else if (_driveRemoved != null)
            {
                _driveRemoved(drive);
            }

            return true;
        }

        /// <summary>
        /// Shows a save dialog, writes content to the chosen file and returns true; on cancel it
        /// sets fileName to null and returns false. fileName goes in as the suggested name and
        /// comes back as the chosen path. Only initialDirectory is passed through ExpandPath.
        /// </summary>
        public bool BrowseAndWriteTextFile(
                string content,
                [Optional, DefaultParameterValue("All files (*.*)|*.*")] string filter,
                [Optional, DefaultParameterValue(null)] string title,
                [Optional, DefaultParameterValue(null)] string encoding,
                [Optional, DefaultParameterValue(null)] string initialDirectory,
                [Optional, DefaultParameterValue(null)] ref string fileName)
        {
            SaveFileDialog fileBrowser = new SaveFileDialog();

            if (!String.IsNullOrEmpty(title))
                fileBrowser.Title = title;

            if (!String.IsNullOrEmpty(filter))
                fileBrowser.Filter = filter;

            if (!String.IsNullOrEmpty(initialDirectory))
                fileBrowser.InitialDirectory = _environment.ExpandPath(initialDirectory);
            
            if (!String.IsNullOrEmpty(fileName))
                fileBrowser.FileName = fileName;
            
            // No overwrite confirmation is shown, so picking an existing file replaces its
            // contents without a prompt.
            fileBrowser.OverwritePrompt = false;
            fileBrowser.CheckPathExists = true;

            if (fileBrowser.ShowDialog() != DialogResult.OK)
            {
                fileName = null;
                return false;
            }

            fileName = fileBrowser.FileName;

            // A named encoding is resolved with Encoding.GetEncoding, which throws for an unknown
            // name; without one, the writer uses its default of UTF-8 without a byte order mark.
            using (Stream stream = fileBrowser.OpenFile())
            using (StreamWriter writer = !String.IsNullOrEmpty(encoding)
                        ? new StreamWriter(stream, Encoding.GetEncoding(encoding))
                        : new StreamWriter(stream))
            {
                writer.Write(content);
            }

            return true;
        }

        /// <summary>
        /// Mirrors BrowseAndWriteTextFile for reading: it returns the whole file text, or null with
        /// fileName set to null on cancel.
        /// </summary>
        public string BrowseAndReadTextFile(
                [Optional, DefaultParameterValue("All files (*.*)|*.*")] string filter,
                [Optional, DefaultParameterValue(null)] string title,
                [Optional, DefaultParameterValue(null)] string encoding,
                [Optional, DefaultParameterValue(null)] string initialDirectory,
                [Optional, DefaultParameterValue(null)] ref string fileName)
        {
            OpenFileDialog fileBrowser = new OpenFileDialog();
            
            if (!String.IsNullOrEmpty(title))
                fileBrowser.Title = title;

            if (!String.IsNullOrEmpty(filter))
                fileBrowser.Filter = filter;

            if (!String.IsNullOrEmpty(initialDirectory))
                fileBrowser.InitialDirectory = _environment.ExpandPath(initialDirectory);
            
            if (!String.IsNullOrEmpty(fileName))
                fileBrowser.FileName = fileName;
            
            fileBrowser.CheckPathExists = true;
            // Shows the read-only checkbox in the dialog; its state is not read afterwards.
            fileBrowser.ShowReadOnly = true;

            if (fileBrowser.ShowDialog() != DialogResult.OK)
            {
                fileName = null;
                return null;
            }

            fileName = fileBrowser.FileName;

            // Without a named encoding, the reader detects a byte order mark and otherwise decodes
            // as UTF-8.
            using (Stream stream = fileBrowser.OpenFile())
            using (StreamReader reader = !String.IsNullOrEmpty(encoding)
                        ? new StreamReader(stream, Encoding.GetEncoding(encoding))
                        : new StreamReader(stream, true))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns the chosen path without opening the file, or null on cancel; initialFileName is
        /// used as given, not expanded.
        /// </summary>
        public string BrowseForFileName(
                [Optional, DefaultParameterValue("All files (*.*)|*.*")] string filter,
                [Optional, DefaultParameterValue(null)] string title,
                [Optional, DefaultParameterValue(null)] string initialDirectory,
                [Optional, DefaultParameterValue(null)] string initialFileName)
        {
            OpenFileDialog fileBrowser = new OpenFileDialog();
            
            if (!String.IsNullOrEmpty(title))
                fileBrowser.Title = title;

            if (!String.IsNullOrEmpty(filter))
                fileBrowser.Filter = filter;

            if (!String.IsNullOrEmpty(initialDirectory))
                fileBrowser.InitialDirectory = _environment.ExpandPath(initialDirectory);
            
            if (!String.IsNullOrEmpty(initialFileName))
                fileBrowser.FileName = initialFileName;
            
            fileBrowser.CheckPathExists = true;
            fileBrowser.ShowReadOnly = true;

            return fileBrowser.ShowDialog() == DialogResult.OK ? fileBrowser.FileName : null;
        }

        public string BrowseForFolder(
                [Optional, DefaultParameterValue(null)] string description,
                [Optional, DefaultParameterValue(null)] string initialDirectory)
        {
            // Returns the selected folder, or null on cancel; the expanded initialDirectory
            // preselects a folder, and the user may create new ones.
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            if (!String.IsNullOrEmpty(initialDirectory))
                folderBrowser.SelectedPath = _environment.ExpandPath(initialDirectory);
            
            if (!String.IsNullOrEmpty(description))
                folderBrowser.Description = description;
            
            folderBrowser.ShowNewFolderButton = true;
            return folderBrowser.ShowDialog() == DialogResult.OK ? folderBrowser.SelectedPath : null;
        }

        public string BrowseForWriteFileName(
                [Optional, DefaultParameterValue("All files (*.*)|*.*")] string filter,
                [Optional, DefaultParameterValue(null)] string title,
                [Optional, DefaultParameterValue(null)] string initialDirectory,
                [Optional, DefaultParameterValue(null)] string initialFileName)
        {
            SaveFileDialog fileBrowser = new SaveFileDialog();
            
            if (!String.IsNullOrEmpty(title))
                fileBrowser.Title = title;

            if (!String.IsNullOrEmpty(filter))
                fileBrowser.Filter = filter;

            if (!String.IsNullOrEmpty(initialDirectory))
            {
                // Both the expanded folder and the file name are HTML-decoded, so a name such as
                // "a&amp;b.txt" is shown as "a&b.txt".
                fileBrowser.InitialDirectory =
                        HttpUtility.HtmlDecode(_environment.ExpandPath(initialDirectory));
            }

            if (!String.IsNullOrEmpty(initialFileName))
                fileBrowser.FileName = HttpUtility.HtmlDecode(initialFileName);
            
            fileBrowser.CheckPathExists = true;
            // Unlike BrowseAndWriteTextFile, choosing an existing file needs confirmation here;
            // this method only returns the path and writes nothing.
            fileBrowser.OverwritePrompt = true;

            return fileBrowser.ShowDialog() == DialogResult.OK ? fileBrowser.FileName : null;
        }

        public string ReadTextFile(
                string filePath,
                [Optional, DefaultParameterValue(null)] string encoding)
        {
            // Without an encoding name, File.ReadAllText detects a byte order mark and otherwise
            // uses UTF-8.
            filePath = _environment.ExpandPath(filePath);

            return String.IsNullOrEmpty(encoding)
                        ? File.ReadAllText(filePath)
                        : File.ReadAllText(filePath, Encoding.GetEncoding(encoding));
        }

        public void WriteTextFile(
                string filePath,
                string contents,
                [Optional, DefaultParameterValue(null)] string encoding)
        {
            // Without an encoding name, the text is written as UTF-8 with no byte order mark; an
            // existing file is overwritten.
            filePath = _environment.ExpandPath(filePath);
            
            if (String.IsNullOrEmpty(encoding))
                File.WriteAllText(filePath, contents);
            else
                File.WriteAllText(filePath, contents, Encoding.GetEncoding(encoding));
        }

        /// <summary>
        /// A non-empty encoding argument decodes the text; otherwise the WebClient's own Encoding
        /// decodes it.
        /// </summary>
        public string DownloadTextFile(
                string url,
                [Optional, DefaultParameterValue(null)] string encoding)
        {
            using (WebClient client = new WebClient())
            {
                if (!String.IsNullOrEmpty(encoding))
                    client.Encoding = Encoding.GetEncoding(encoding);
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// Saves the response body to the expanded localPath, overwriting any file there; the url
        /// is used as given.
        /// </summary>
        public void DownloadFile(string url, string localPath)
        {
            localPath = _environment.ExpandPath(localPath);

            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
        }

        /// <summary>
        /// Sends the file with WebClient.UploadFile using the given HTTP method, POST by default,
        /// and discards the server's reply.
        /// </summary>
        public void UploadFile(
                string url,
                string localPath,
                [Optional, DefaultParameterValue("POST")] string method)
        {
            localPath = _environment.ExpandPath(localPath);

            using (WebClient client = new WebClient())
            {
                client.UploadFile(url, method, localPath);
            }
        }

        /// <summary>
        /// Builds a multipart/form-data request by hand: optional text fields first, then one file
        /// part named fileFormName, then the closing delimiter. It returns the response body
        /// decoded as text, or null if there is no response stream. A null or empty fileFormName
        /// falls back to file.
        /// </summary>
        public string UploadFileEx(
                string url,
                string localPath,
                [Optional, DefaultParameterValue("application/octet-stream")] string contentType,
                [Optional, DefaultParameterValue("file")] string fileFormName,
                [Optional, DefaultParameterValue("POST")] string method,
                [Optional, DefaultParameterValue(null)] string cookie,
                [Optional, DefaultParameterValue(null)] IDictionary<string, string> additionalFields)
        {
            if (String.IsNullOrEmpty(fileFormName))
                fileFormName = "file";

            localPath = _environment.ExpandPath(localPath);

            // The boundary is the current tick count in hexadecimal behind a run of dashes.
            string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            
            // This CRLF-framed delimiter opens each part and the closing delimiter ends the body;
            // both hold the leading CRLF that separates a part's data from the next delimiter.
            string boundaryBytes = "\r\n--" + boundary + "\r\n";

            // In the closing delimiter, the two dashes after the boundary mark the end of the
            // body; ASCII suffices because it holds only dashes, hex digits and CRLF.
            byte[] requestBoundary = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            WebRequest webRequest = WebRequest.Create(url);
            
            webRequest.Method = method;
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            // The current Windows credentials are offered to servers that ask for authentication.
            webRequest.Credentials = CredentialCache.DefaultCredentials;

            HttpWebRequest httpRequest = webRequest as HttpWebRequest;
            
            if (httpRequest != null)
            {
                httpRequest.Credentials = CredentialCache.DefaultCredentials;
                httpRequest.KeepAlive = true;
            }
            
            if (cookie != null)
                webRequest.Headers.Set(HttpRequestHeader.Cookie, cookie);

            StringBuilder headerBuilder = new StringBuilder();

            if (additionalFields != null)
            {
                foreach (KeyValuePair<string, string> item in additionalFields)
                {
                    headerBuilder.Append(boundaryBytes);
                    // Each field becomes a part with its name in the disposition line and its
                    // value as the part body; the value ends where the next part's leading CRLF
                    // begins.
                    headerBuilder.AppendFormat("Content-Disposition: form-data; name=\"{0}\";" + "\r\n\r\n{1}", item.Key, item.Value);
                }
            }

            headerBuilder.Append(boundaryBytes);
            // Only the file's name, not its folder, is sent as filename. The part headers end with
            // a blank line, so the raw file bytes follow directly.
            headerBuilder.AppendFormat("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"" + "\r\n" +
                                       "Content-Type: {2}" + "\r\n\r\n",
                                       fileFormName,
                                       Path.GetFileName(localPath),
                                       contentType);

            // Encoded as UTF-8, so non-ASCII names or values go out as multi-byte sequences;
            // ContentLength must therefore use this byte count, not the string length.
            byte[] requestHeader = Encoding.UTF8.GetBytes(headerBuilder.ToString());

            using (FileStream localFile = File.OpenRead(localPath))
            {
                if (httpRequest != null)
                    httpRequest.ContentLength = requestHeader.Length + localFile.Length + requestBoundary.Length;

                using (Stream s = webRequest.GetRequestStream())
                {
                    s.Write(requestHeader, 0, requestHeader.Length);

                    // Copies in chunks of at most 8192 bytes. An empty file gives a zero-length
                    // buffer, Read returns 0 at once, and only the header and trailer are sent.
                    byte[] buffer = new byte[Math.Min(8192, localFile.Length)];
                    int bytesRead;
                    while ((bytesRead = localFile.Read(buffer, 0, buffer.Length)) > 0)
                        s.Write(buffer, 0, bytesRead);
                    
                    s.Write(requestBoundary, 0, requestBoundary.Length);
                }
            }

            using (WebResponse response = webRequest.GetResponse())
            {
                Encoding encoding = null;
                HttpWebResponse httpResponse = response as HttpWebResponse;

                // A charset from the response headers picks the decoder; otherwise the reader
                // detects a byte order mark and falls back to UTF-8.
                if (httpResponse != null && httpResponse.CharacterSet != null)
                    encoding = Encoding.GetEncoding(httpResponse.CharacterSet);

                using (Stream stream = response.GetResponseStream())
                {
                    if (stream == null)
                        return null;

                    using (StreamReader reader = encoding != null
                                ? new StreamReader(stream, encoding)
                                : new StreamReader(stream, true))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Opens a document or program through the shell with the given verb, Open by default. It
        /// returns the new process id, or -1 when Start reports that no process was started. Both
        /// docPath and arguments are expanded, and the Process object is disposed after its id is
        /// read.
        /// </summary>
        public int StartDocument(
                string docPath,
                [Optional, DefaultParameterValue("Open")] string verb,
                [Optional, DefaultParameterValue(null)] string arguments)
        {
            docPath = _environment.ExpandPath(docPath);
            
            ProcessStartInfo startInfo = new ProcessStartInfo(docPath);
            
            if (!String.IsNullOrEmpty(arguments))
                startInfo.Arguments = _environment.ExpandPath(arguments);
            
            if (!String.IsNullOrEmpty(verb))
                startInfo.Verb = verb;
            
            // Shell execution lets docPath be a document handled by its associated program and
            // lets Verb take effect.
            startInfo.UseShellExecute = true;
            
            using (Process process = new Process { StartInfo = startInfo })
            {
                if (process.Start())
                    return process.Id;
            }
            
            return -1;
        }
        
        public void StartUrl(string url)
        {
            // The url goes to Process.Start unchanged, without path expansion.
            Process.Start(url);
        }

        /// <summary>
        /// Always expands exePath, and expands arguments and workingDirectory only when they are
        /// not null, then builds an AppProcess without starting it. windowStyle is cast to
        /// ProcessWindowStyle, so 0 means Normal, 1 Hidden, 2 Minimized and 3 Maximized.
        /// </summary>
        public AppProcess CreateApp(
                string exePath,
                [Optional, DefaultParameterValue(null)] string arguments,
                [Optional, DefaultParameterValue(null)] string workingDirectory,
                [Optional, DefaultParameterValue(false)] bool useShellExec,
                [Optional, DefaultParameterValue(0)] int windowStyle,
                [Optional, DefaultParameterValue(null)] string userName,
                [Optional, DefaultParameterValue(null)] string domainName,
                [Optional, DefaultParameterValue(null)] string password)
        {
            exePath = _environment.ExpandPath(exePath);

            if (arguments != null)
                arguments = _environment.ExpandPath(arguments);

            if (workingDirectory != null)
                workingDirectory = _environment.ExpandPath(workingDirectory);

            return new AppProcess(exePath, arguments, workingDirectory, useShellExec, (ProcessWindowStyle) windowStyle,
                                  userName, domainName, password);
        }

        /// <summary>
        /// Same as CreateApp followed by Start(5) on the result, which is then returned.
        /// </summary>
        public AppProcess StartApp(
                string exePath,
                [Optional, DefaultParameterValue(null)] string arguments,
                [Optional, DefaultParameterValue(null)] string workingDirectory,
                [Optional, DefaultParameterValue(false)] bool useShellExec,
                [Optional, DefaultParameterValue(0)] int windowStyle,
                [Optional, DefaultParameterValue(null)] string userName,
                [Optional, DefaultParameterValue(null)] string domainName,
                [Optional, DefaultParameterValue(null)] string password)
        {
            AppProcess process = CreateApp(exePath, arguments, workingDirectory, useShellExec, windowStyle, userName, domainName, password);
            
            process.Start(5);
            
            return process;
        }
        
        /// <summary>
        /// Takes the program and its arguments as one command line. For "C:\My Tools\x.exe" -v "a
        /// b", the split gives C:\My Tools\x.exe, -v and a b, so exePath is the first item and
        /// arguments becomes -v "a b". The other CreateApp options take their defaults.
        /// </summary>
        public AppProcess StartAppWithParams(
                string Path)
        {
            // Parse arguments
            string[] args = CommandLineToArgs(Path);

            // Split first arg from other args
            string exePath = args.First();
            // The remaining arguments are joined with single spaces, quoted again where needed,
            // so an argument that held spaces stays whole when the string is parsed again.
            string arguments = args.Length > 1 ? string.Join(" ", args.Where((string val, int idx) => idx != 0).Select(QuoteArgument)) : null; 

            // Do original StartApp with parsed path
            AppProcess process = CreateApp(exePath, arguments, null, false, 0, null, null, null);
            process.Start(5);
            
            return process;
        }

        /// <summary>
        /// Quotes one argument so that CommandLineToArgvW parses it back unchanged. A non-empty
        /// argument without a space, tab or quote is returned as is. Otherwise it is wrapped in
        /// quotes: each inner quote gets a backslash, backslashes before a quote are doubled, and
        /// trailing backslashes are doubled so they do not escape the closing quote. An empty
        /// argument becomes two quotes.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) == -1)
                return arg;

            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                // Backslashes are held back until the next character shows whether they precede a
                // quote. For x\"y, one backslash then a quote gives 1*2+1 = 3 backslashes before
                // the quote, so x\\\"y is written inside the quotes.
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }

            // Trailing backslashes sit before the closing quote, so they are doubled: a b\ becomes
            // "a b\\".
            sb.Append('\\', backslashes * 2);
            return sb.Append('"').ToString();
        }

        /// <summary>
        /// Opens a Control Panel item by running rundll32.exe from the system directory with
        /// shell32's Control_RunDLL entry. For name x.cpl and tabIndex 2, the arguments are
        /// shell32.dll,Control_RunDLL x.cpl,,2; the default of -1 leaves the tab part off. Returns
        /// the process id, or -1 when no process was started.
        /// </summary>
        public int StartCpl(
                string name,
                [Optional, DefaultParameterValue(-1)] int tabIndex)
        {
            string arguments = tabIndex != -1
                        ? String.Format(CultureInfo.InvariantCulture, "shell32.dll,Control_RunDLL {0},,{1}", name, tabIndex)
                        : String.Format(CultureInfo.InvariantCulture, "shell32.dll,Control_RunDLL {0}", name);
            
            string systemDir = _environment.SystemDirectory;
            
            ProcessStartInfo startInfo =
                    new ProcessStartInfo(Path.Combine(systemDir, "rundll32.exe"), arguments)
                    {
                        WorkingDirectory = systemDir,
                        UseShellExecute = true
                    };
            
            using (Process process = new Process { StartInfo = startInfo })
            {
                if (process.Start())
                    return process.Id;
            }

            return -1;
        }

        /// <summary>
        /// Wraps a running process by its id; any failure, such as no process having that id, gives
        /// null.
        /// </summary>
        public AppProcess GetProcess(int processId)
        {
            try
            {
                Process process = Process.GetProcessById(processId);
                return new AppProcess(process);
            }
            catch
            {
                return null;
            }
        }
        
        public string ExpandPath(string path)
        {
            return _environment.ExpandPath(path);
        }
        
        /// <summary>
        /// Reads the version-resource description after stripping surrounding quote characters,
        /// without path expansion. Any failure gives an empty string, and a file with no
        /// description can give null.
        /// </summary>
        public string GetFileDescription(string filename)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(filename.Trim('\'', '"')).FileDescription;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Tries the URL-decoded name first, so my%20file.txt is found as my file.txt, then tries
        /// the name as given, which covers names holding a literal % or +.
        /// </summary>
        public bool CheckFileExists(string filename)
        {
            return (File.Exists(ExpandPath(HttpUtility.UrlDecode(filename))) ||
                    File.Exists(ExpandPath(filename)));
        }

        /// <summary>
        /// Splits a command line with the shell's own rules, the same rules QuoteArgument writes
        /// for. A null result from the native call throws a Win32Exception carrying the last Win32
        /// error.
        /// </summary>
        public static string[] CommandLineToArgs(string commandLine)
        {
            int argc;

            IntPtr argv = CommandLineToArgvW(commandLine, out argc);

            if (argv == IntPtr.Zero)
            {
                throw new Win32Exception();
            }

            try
            {
                string[] args = new string[argc];

                for (int i = 0; i < args.Length; i++)
                {
                    // The result is an array of argc pointers to UTF-16 strings, each read one
                    // pointer width after the last.
                    IntPtr p = Marshal.ReadIntPtr(argv, i * IntPtr.Size);
                    args[i] = Marshal.PtrToStringUni(p);
                }

                return args;
            }
            finally
            {
                // Freed in finally so the native block is released even if copying a string fails.
                Marshal.FreeHGlobal(argv);
            }
        }
    }
}
