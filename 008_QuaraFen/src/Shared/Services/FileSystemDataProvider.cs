using System;
using QuaraFen.Shared.Contracts;
using Unity;
using System.IO;

namespace QuaraFen.Shared.Services
{
	/// <summary>
	/// Serves files from the local file system, taking paths relative to the working directory or
	/// absolute.
	/// </summary>
	public class FileSystemDataProvider : IFileStreamDataProvider
	{
		private IUnityContainer container;

		public FileSystemDataProvider(IUnityContainer container)
		{
			this.container = container;
		}

		public bool IsCapable(string filePath)
		{
			// A leading slash that makes no existing path is trimmed, so "/a.png" resolves as the
			// relative "a.png".
			return File.Exists(GetCorrectedPath(filePath));
		}

		public void ProvideStream(string filePath, Action<Stream> completedAction, Action<Exception> failedAction)
		{
			try
			{
				// The caller owns the opened stream and must dispose it; FileShare.Read allows
				// other readers at the same time.
				completedAction.Invoke(File.Open(GetCorrectedPath(filePath), FileMode.Open, FileAccess.Read, FileShare.Read));
			}
			catch(IOException e)
			{
				failedAction.Invoke(e); //we passed no data. we failed.
				return;
			}
		}

		private string GetCorrectedPath(string filePath)
		{
			//sometimes our filePaths may start with \\ or / without being absolute.
			//we don't really want that to happen but we need to be able to accomodate the cases where
			//it is true; an absolute path of an existing file stays as it is.
			return File.Exists(filePath) ? filePath : filePath.TrimStart(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
		}


        /// <summary>
        /// Failures here throw rather than calling failedAction; a directory path is reported
        /// without a size.
        /// </summary>
        public void ProvideFileInfo(string filePath, Action<GeneralFileInfo> completedAction, Action<Exception> failedAction)
        {
            var fileInfo = new GeneralFileInfo()
            {
            };

            var correctedPath = this.GetCorrectedPath(filePath);

            var fileAttributes = File.GetAttributes(correctedPath);
            fileInfo.IsDirectory = (fileAttributes & FileAttributes.Directory) != 0;

            fileInfo.Created = File.GetCreationTimeUtc(correctedPath);
            fileInfo.Modified = File.GetLastWriteTimeUtc(correctedPath);
            fileInfo.Name = Path.GetFileName(correctedPath);
            fileInfo.Path = correctedPath;
            fileInfo.Type = "";

            // The file is opened just to read its length.
            if (!fileInfo.IsDirectory)
            {
                using (var fs = File.Open(correctedPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fileInfo.Size = fs.Length;
                }
            }

            completedAction.Invoke(fileInfo);
        }
    }
}
