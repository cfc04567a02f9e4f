/*
 * Plays an RSS news feed as a MEF-exported playable. When the status becomes Loading and
 * EnsureSettings calls back, it loads the RssNewsFeed.py resource script into a new Python script
 * host that sees this instance as "Host". It then asks an IRssRawProvider built for SourceUri to
 * fetch the raw feed text. Fetched text arrives on the dispatcher, is parsed into a Feed, and
 * becomes FeedItems carrying the configured trailers; a load error becomes a one-item feed showing
 * a message. RssNewsPlayableSettings holds the serialized display options and their defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Security;
using System.Windows.Threading;
using Unity;
using Unity.Resolution;
using Dralevio.Common.Text;
using QuaraFen.Shared.Aspects;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;
using QuaraFen.Shared.Extensions;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Uri = System.Uri;

namespace QuaraFen.Shared.Playable
{
	/// <summary>
	/// Raises property notifications for FeedTitle, FeedItems, Content, Settings and the UI
	/// container so bound views refresh. The script host is replaced on each script run and is
	/// detached again by OnDetach.
	/// </summary>
	[Export(typeof(IPlayable))]
	[ExportMetadata("Name", "RssNews")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class RssNewsPlayable : PlayableBase
	{
		/// <summary>
		/// Name raised for Content changes; HandleContentLoadError also raises it even though
		/// Content itself is left unchanged there.
		/// </summary>
		public readonly string ContentPropertyName = "Content";
		private IRssRawProvider provider;
		private IResourceProvider resourceProvider;
		private IScriptHost scriptHost;
		private IStringTable stringTable;
		private string feedTitle;
		private Feed? feed;
		private ObservableCollection<FeedItem> feedItems;
		private object uiContainer;
		private string content;
		private IPlayableSettings settings;
		private IScriptHostFactory scriptHostFactory;
		private double scaleFactor;

		public string FeedTitle
		{
			get { return feedTitle; }
			set
			{
				feedTitle = value;
				// Trailing spaces are stripped and exactly three are appended, so "World News  "
				// becomes "World News   ".
				feedTitle = feedTitle.TrimEnd(' ');
				feedTitle += "   ";
				OnPropertyChanged("FeedTitle");
			}
		}

		public Feed? CurrentFeed
		{
			get { return feed; }
			set
			{
				// Assigning null stores it but leaves FeedTitle and FeedItems as they were,
				// because UpdateFeedItemsFromFeed returns early.
				feed = value;
				UpdateFeedItemsFromFeed();
			}
		}

		private void UpdateFeedItemsFromFeed()
		{
			if (!feed.HasValue)
				return;

			FeedTitle = feed.Value.Title;

			var newItems = new ObservableCollection<FeedItem>();
			foreach (var feedItem in feed.Value.Items)
			{
				// Each parsed FeedItem (a class, not a copy) gets its trailers and is added to a
				// new collection that replaces the whole list, so bindings see one "FeedItems"
				// change.
				var currentItem = feedItem;
				currentItem.DescriptionTrailer = CustomSettings.ItemsDecriptionTrailer;
				currentItem.TitleTrailer = CustomSettings.ItemsTitleTrailer;
				newItems.Add(currentItem);
			}

			FeedItems = newItems;
		}

		public ObservableCollection<FeedItem> FeedItems
		{
			get
			{
				return feedItems;
			}

			set
			{
				feedItems = value;
				OnPropertyChanged("FeedItems");
			}
		}

		/// <summary>
		/// Constructor used by MEF: the providers are resolved from the container, and the string
		/// table through TryResolve, so it may be null; HandleContentLoadError then uses English
		/// fallbacks.
		/// </summary>
		[ImportingConstructor]
		public RssNewsPlayable(IUnityContainer container)
			: this(container, container.Resolve<IResourceProvider>(), container.Resolve<IScriptHostFactory>(), (container as UnityContainer).TryResolve<IStringTable>())
		{
		}

		public RssNewsPlayable(IUnityContainer container, IResourceProvider resourceProvider, IScriptHostFactory scriptHostFactory, IStringTable stringTable)
			: base(container)
		{
			this.resourceProvider = resourceProvider;
			this.scriptHostFactory = scriptHostFactory;
			this.stringTable = stringTable;
			// Hooking StatusChanged is what starts loading: entering Loading calls
			// PreloadInternal.
			StatusChanged += OnStatusChanged;
			PropertyChanged += OnPropertyChanged;
		}

		private string scriptName = "RssNewsFeed.py";

		private void TryInvokeScript(Action<bool> completedAction)
		{
			// Without both Settings and a UIContainer the callback is never invoked, so this
			// Loading pass fetches no feed.
			if (Settings != null && UIContainer != null)
			{
				
				FetchFeedUIControlFromScript(completedAction);
				
			}
		}

		public void Trace(string traceString)
		{

		}

		public override void OnDetach()
		{
			base.OnDetach();
			DetachScript();
		}

		private void SetupScriptHost()
		{
			// An existing host first has its script's Detach() run and is then disposed; a fresh
			// Python host is created and this instance is exposed to the script as "Host".
			if (scriptHost != null)
			{
				DetachScript();
				scriptHost.Dispose();
			}

			if (!scriptHostFactory.TryCreateScriptHostFromFileExtension("py", out scriptHost))
				throw new InvalidOperationException("Cannot create ScriptHost.");

			scriptHost.AddObject("Host", this);
		}

		private void DetachScript()
		{
			// Any failure while running the script's Detach() is swallowed, so detaching and host
			// replacement continue regardless.
			try
			{
				if (scriptHost != null)
					scriptHost.Execute("Detach()");
			}
			catch
			{
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
		}

		private void BeginLoadFeedData()
		{
			var sourceUri = CustomSettings.SourceUri;

			if (sourceUri != null)
			{
				// Each call resolves a new provider with SourceUri passed as the "sourceUri"
				// constructor argument, and that provider becomes the current one.
				var currentProvider = container.Resolve<IRssRawProvider>(new ParameterOverride("sourceUri", sourceUri));
				provider = currentProvider;
				// Provider callbacks are marshalled onto the dispatcher resolved from the
				// container, so the feed, its items and the property notifications are updated on
				// that thread. Callbacks from a provider that has since been replaced are ignored.
				provider.ContentUpdated += 
					content => container.Resolve<Dispatcher>().BeginInvoke(new Action(() => { if (provider == currentProvider) UpdateContent(content); }));

				provider.ContentUpdateError +=
					ex => container.Resolve<Dispatcher>().BeginInvoke(new Action(() => { if (provider == currentProvider) HandleContentLoadError(ex); }));

				provider.BeginGetData();
			}


		}

		private void HandleContentLoadError(Exception ex)
		{
			string errorContent;
			// Each message is looked up in the string table and falls back to fixed English text
			// when there is no table or the key is missing.
			if (stringTable == null || !stringTable.TryLoad("PlayableSettings.RssNews.ErrorContentUrlNotLoaded", out errorContent))
				errorContent = "The feed's URL could not be loaded.";

			string errorTitle;
			if (stringTable == null || !stringTable.TryLoad("PlayableSettings.RssNews.ErrorTitleUrlNotLoaded", out errorTitle))
				errorTitle = "Feed loading error";

			// For a SecurityException, the content text is replaced by the cross-domain message
			// when the table contains it.
			if (ex is SecurityException && stringTable != null)
				stringTable.TryLoad("PlayableSettings.RssNews.ErrorContentCrossDomainAccess", out errorContent);

			CurrentFeed = GenerateFeedFromPlainText(errorTitle, errorContent);
			OnPropertyChanged(ContentPropertyName);

			// A failed load still moves a Loading or Started playable to preloaded, as
			// ScriptControlLoaded does for Loading.
			if ((CurrentStatus == PlayableStatus.Loading) || (CurrentStatus == PlayableStatus.Started))
				SetPreloaded();
		}


		/// <summary>
		/// The error appears as a feed: errorTitle becomes the feed title, and errorContent becomes
		/// the title of its single item, with an empty description.
		/// </summary>
		private Feed GenerateFeedFromPlainText(string errorTitle, string errorContent)
		{
			return new Feed
			       	{
			       		Title = errorTitle,
			       		Items = 
			       			new List<FeedItem>()
			       				{
			       					new FeedItem()
			       						{
			       							Title = errorContent,
											Description = ""
			       						}
			       				},
						   
			       	};
		}

		public static string UIContainerChildrenPropertyName = "UIContainerChildren";
		/// <summary>
		/// Raises UIContainerChildren so views re-read the container's children, and completes
		/// preloading while the status is still Loading.
		/// </summary>
		public void ScriptControlLoaded()
		{
			OnPropertyChanged(UIContainerChildrenPropertyName);
			if (CurrentStatus == PlayableStatus.Loading)
				SetPreloaded();
		}

		public void ScriptError(Exception ex)
		{
		}

		public void FetchFeedUIControlFromScript(Action<bool> completedAction)
		{
			// completedAction runs on both outcomes: true once the script has run, even if it
			// threw, since GetFeedControlFromScript passes script exceptions to ScriptError;
			// false, with an error log, when the resource cannot be read.
			resourceProvider.GetTextFromResourceFile(scriptName, ResourceType.Scripts,
				script =>
				{
					GetFeedControlFromScript(script);
					completedAction(true);
				},
				ex =>
				{
					logger.Log(LogLevel.Error, "Could not load RSSNews script from Resources.", "Application");
					completedAction(false);
				});
		}

		private void GetFeedControlFromScript(string script)
		{
			if (UIContainer == null)
				throw new InvalidOperationException("UIContainer must be set before executing the script.");

			((dynamic)UIContainer).Clear();
			SetupScriptHost();
			
			try
			{
				scriptHost.Execute(script);
			}
			catch (Exception e)
			{
				ScriptError(e);
			}
			
		}

		private void UpdateContent(string content)
		{
			Content = content;
		}

		public object UIContainer
		{
			get { return uiContainer; }
			set { uiContainer = value; OnPropertyChanged("FeedContentUI"); }
		}

		public override string PlayableName
		{
			get { return "RssNews"; }
		}

		public string Content
		{
			get { return content; }
			set
			{
				// Setting Content parses it synchronously with the container's IFeedParser and
				// rebuilds CurrentFeed and FeedItems before the Content notification is raised.
				content = value;
				UpdateFeedFromContent();
				OnPropertyChanged(ContentPropertyName);
			}
		}

		private void UpdateFeedFromContent()
		{
			CurrentFeed = container.Resolve<IFeedParser>().GetFeed(Content);
		}

		public override IPlayableSettings Settings
		{
			get { return settings; }
			set
			{
				// Settings of another type are still stored, but they make CustomSettings null.
				var newSettings = value as RssNewsPlayableSettings;

				bool sourceUriChanged = CustomSettings != null &&
					 CustomSettings.SourceUri != null &&
					 newSettings != null && newSettings.SourceUri != null &&
					 CustomSettings.SourceUri.AbsoluteUri != newSettings.SourceUri.AbsoluteUri;

				settings = value;

				if (sourceUriChanged)
				{
					// DesiredStatus is read before Stop, so the status wanted before the change
					// decides between Preview, Play or neither.
					var status = DesiredStatus;
					Stop();

					if (status == PlayableStatus.Previewing)
						Preview();
					else if (status == PlayableStatus.Started)
						Play();
				}

				OnPropertyChanged("Settings");
			}
		}

		public RssNewsPlayableSettings CustomSettings
		{
			get
			{
				return Settings as RssNewsPlayableSettings;
			}
		}

		public bool IsSilverlight
		{
			get
			{
				return false;
			}
		}

		[Notify]
		public double ScaleFactor
		{
			get { return scaleFactor; }
			set { scaleFactor = value; }
		}

		private void OnStatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus)
		{
			if (newStatus == PlayableStatus.Loading)
				PreloadInternal();
		}

		private void PreloadInternal()
		{
			// The script is loaded first, and the feed fetch starts from its completion callback.
			EnsureSettings(() =>
				{
					TryInvokeScript(success =>
						{
							// Automatic updates start on the provider that BeginLoadFeedData has
							// just created. This runs whether or not the script loaded.
							BeginLoadFeedData();
							if (provider != null)
								provider.StartAutomaticUpdate();
						});
				});
		}

		/// <summary>
		/// Reapplies the current trailers to the existing items without refetching. CustomSettings
		/// must be an RssNewsPlayableSettings here, because it is dereferenced for every item.
		/// </summary>
		public void UpdateProperties()
		{
			if (FeedItems == null)
				return;

			foreach (var item in FeedItems)
			{
				// FeedItem is a class: the trailers are set on the listed items themselves, which
				// notify their bindings, as UpdateFeedItemsFromFeed applies them.
				var currentItem = item;
				currentItem.TitleTrailer = CustomSettings.ItemsTitleTrailer;
				currentItem.DescriptionTrailer = CustomSettings.ItemsDecriptionTrailer;
			}
		}
	}

	/// <summary>
	/// Exported as the RssNews settings part for .xml files; the DataMember properties are the ones
	/// that get serialized.
	/// </summary>
	[Export(typeof(IPlayableSettings))]
	[ExportMetadata("PlayableName", "RssNews")]
	[ExportMetadata("PlayableSettingsName", "RssNews")]
	[ExportMetadata("NeedsSettingsToCreate", true)]
	[ExportMetadata("FileExtensions", new[] { ".xml" })]
	[DataContract]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class RssNewsPlayableSettings : PlayableSettingsBase, IGadgetPlayableSettings
	{
		public RssNewsPlayableSettings()
		{
			Init();
		}

		private void Init()
		{
			// Defaults: scrolling right to left at speed 0.5, 8-second items, 6-second
			// transitions, Arial in opaque black, title size 18, description size 16, feed title
			// size 22, and three-space trailers.
			PresentationMode = PresentationMode.Scroll;
			ScrollDirection = ScrollDirection.RightToLeft;
			ScrollSpeed = .5;
			ItemDuration = TimeSpan.FromSeconds(8);
			TransitionDuration = TimeSpan.FromSeconds(6);
			ShowFeedTitle = false;
			ShowItemsTitle = true;
			ShowItemsDescription = false;
			FeedTitleTextFont = "Arial";
			ItemsDecriptionTrailer = "   ";
			ItemsDescriptionTextFont = "Arial";
			ItemsTitleTextFont = "Arial";
			ItemsTitleTextFontColor = new ArgbColor { A = 255, R = 0, G = 0, B = 0 };
			ItemsTitleTextFontSize = 18;
			ItemsTitleTrailer = "   ";
			ItemsDescriptionTextFontColor = new ArgbColor { A = 255, R = 0, G = 0, B = 0 };
			ItemsDescriptionTextFontSize = 16;
			FeedTitleTextFontColor = new ArgbColor { A = 255, R = 0, G = 0, B = 0 };
			FeedTitleTextFontSize = 22;
		}

		[DataMember]
		public override string PlayableName
		{
			get
			{
				return "RssNews";
			}
			// The setter ignores its input, so a deserialized value cannot change the name.
			set { }
		}

		[DataMember]
		public override string PlayableSettingsName
		{
			get
			{
				return "RssNews";
			}
			set { }
		}

		[DataMember]
		public double ScrollSpeed { get; set; }

		public override void ResetToDefaultValues()
		{
			// Init does not touch SourceUri or the Bold, Italic and Underline flags, so a reset
			// keeps their current values.
			Init();
		}

		[DataMember]
		public Uri SourceUri { get; set; }

		[DataMember]
		public PresentationMode PresentationMode { get; set; }

		[DataMember]
		public ScrollDirection ScrollDirection { get; set; }

		[DataMember]
		public TimeSpan ItemDuration { get; set; }

		[DataMember]
		public TimeSpan TransitionDuration { get; set; }
	
		[DataMember]
		public bool ShowFeedTitle { get; set; }

		[DataMember]
		public bool FeedTitleTextBold { get; set; }

		[DataMember]
		public bool FeedTitleTextItalic { get; set; }

		[DataMember]
		public bool FeedTitleTextUnderline { get; set; }

		[DataMember]
		public string FeedTitleTextFont { get; set; }

		[DataMember]
		public ArgbColor FeedTitleTextFontColor { get; set; }

		[DataMember]
		public double FeedTitleTextFontSize { get; set; }

		[DataMember]
		public bool ShowItemsTitle { get; set; }

		[DataMember]
		public string ItemsTitleTrailer { get; set; }

		[DataMember]
		public bool ItemsTitleTextBold { get; set; }

		[DataMember]
		public bool ItemsTitleTextItalic { get; set; }

		[DataMember]
		public bool ItemsTitleTextUnderline { get; set; }

		[DataMember]
		public string ItemsTitleTextFont { get; set; }

		[DataMember]
		public ArgbColor ItemsTitleTextFontColor { get; set; }

		[DataMember]
		public double ItemsTitleTextFontSize { get; set; }

		[DataMember]
		public bool ShowItemsDescription { get; set; }

		[DataMember]
		public string ItemsDecriptionTrailer { get; set; }

		[DataMember]
		public bool ItemsDescriptionTextBold { get; set; }

		[DataMember]
		public bool ItemsDescriptionTextItalic { get; set; }

		[DataMember]
		public bool ItemsDescriptionTextUnderline { get; set; }

		[DataMember]
		public string ItemsDescriptionTextFont { get; set; }

		[DataMember]
		public ArgbColor ItemsDescriptionTextFontColor { get; set; }

		[DataMember]
		public double ItemsDescriptionTextFontSize { get; set; }

		public TimeSpan NaturalLength
		{
			get
			{
				// Fixed at 20 seconds; assignments are ignored.
				return TimeSpan.FromSeconds(20);
			}
			set { }
		}

		public override ArgbColor DefaultBackgroundColor
		{
			// Opaque white.
			get { return new ArgbColor { A = 255, R = 255, G = 255, B = 255 }; }
		}
	}
}
