/*
 * Loads a playlist from a file path by opening the file and handing the stream to the inherited
 * Deserialize.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Unity;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.BroadcastLoader
{
	public class BroadcastLoader : BroadcastLoaderBase
	{
		private ILogger logger;
		public BroadcastLoader(IUnityContainer container, ILogger logger)
		{
			this.logger = logger;
		}
		public override Dralevio.Longinus.Server.Components.QuaraFen.Playlist Load(string path)
		{
			// Any failure, such as a missing file or unreadable content, is logged as a warning
			// and yields null, so callers must check for null.
			try
			{
				using (var file = File.OpenRead(path))
				{
					return Deserialize(file);
				}
			}
			catch (Exception ex)
			{
				logger.LogWarn("Unable to load broadcast.", ex, "Application");
				return null;
			}
		}
	}
}
