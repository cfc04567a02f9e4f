/*
 * Wraps FileSystemDataProvider by putting the change tracker's current broadcast data path in
 * front of every file path before delegating. The same relative path then resolves against
 * whichever broadcast is current when each call is made.
 */
using System;
using QuaraFen.Shared.Contracts;
using Unity;
using System.IO;

namespace QuaraFen.Shared.Services
{
	/// <summary>
	/// Resolves the CurrentBroadcastDataPath as a prefix to the filePath passed to methods before
	/// passing control to a FileSystemDataProvider
	/// </summary>
	class BroadcastPathFileSystemDataProvider : IFileStreamDataProvider
	{
		private IUnityContainer container;
		private IBroadcastChangeTracker broadcastChangeTracker;

		/// <summary>
		/// Built from the same container, and owned by this instance rather than shared.
		/// </summary>
		private FileSystemDataProvider fileSystemDataProvider;

		public BroadcastPathFileSystemDataProvider(IUnityContainer container, IBroadcastChangeTracker broadcastChangeTracker)
		{
			this.container = container;
			this.broadcastChangeTracker = broadcastChangeTracker;

			this.fileSystemDataProvider = new FileSystemDataProvider(container);
		}

		public bool IsCapable(string filePath)
		{
			// The paths are joined as plain strings, with no separator added. A data path "D:\b\"
			// and file "a.png" give "D:\b\a.png", while a data path without a trailing separator
			// runs straight into the file name.
			return this.fileSystemDataProvider.IsCapable(this.broadcastChangeTracker.CurrentBroadcastDataPath + filePath);
		}

		public void ProvideStream(string filePath, Action<Stream> completedAction, Action<Exception> failedAction)
		{
			this.fileSystemDataProvider.ProvideStream(this.broadcastChangeTracker.CurrentBroadcastDataPath + filePath, completedAction, failedAction);
		}

		public void ProvideFileInfo(string filePath, Action<GeneralFileInfo> completedAction, Action<Exception> failedAction)
		{
            this.fileSystemDataProvider.ProvideFileInfo(broadcastChangeTracker.CurrentBroadcastDataPath + filePath, completedAction, failedAction);
		}
	}
}
