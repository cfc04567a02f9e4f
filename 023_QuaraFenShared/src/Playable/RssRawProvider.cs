/*
 * Base class for raw RSS fetchers: it keeps the source URI and the two callbacks that clients
 * assign. The parameterless BeginGetData and StartAutomaticUpdate both pass those stored callbacks
 * to the subclass's BeginGetData.
 */
using System;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
	public abstract class RssRawProvider : IRssRawProvider
	{
        private Uri sourceUri;
        private TimeSpan updateInterval;
        private Action<string> contentUpdated;
        private Action<Exception> contentUpdateError;

		public RssRawProvider(Uri sourceUri)
		{
			this.sourceUri = sourceUri;
			updateInterval = TimeSpan.FromSeconds(0);
		}

		

		public Uri SourceUri
		{
			get { return sourceUri; }
		}

		public TimeSpan UpdateInterval
		{
			get { return updateInterval; }
			set { updateInterval = value; }
		}

		/// <summary>
		/// These are plain properties rather than events: += on them combines delegates, and a null
		/// value is passed unchanged to BeginGetData.
		/// </summary>
		public Action<string> ContentUpdated
		{
			get { return contentUpdated; }
			set { contentUpdated = value; }
		}

		public Action<Exception> ContentUpdateError
		{
			get { return contentUpdateError; }
			set { contentUpdateError = value; }
		}

		public abstract void BeginGetData(Action<string> contentUpdated, Action<Exception> error);

		public void BeginGetData()
		{
			BeginGetData(ContentUpdated, ContentUpdateError);
		}

		public void StartAutomaticUpdate()
		{
			BeginGetData(ContentUpdated, ContentUpdateError);
		}

		public void StopAutomaticUpdate()
		{
		}
	}
}
