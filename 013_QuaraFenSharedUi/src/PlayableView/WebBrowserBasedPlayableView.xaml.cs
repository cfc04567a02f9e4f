/*
 * Base for playable views that render a document in a Windows Forms web browser hosted inside WPF,
 * with subclasses supplying the document Uri and container page name. Browser hosts come from a
 * shared object pool that is registered on first construction. A view takes one from the pool when
 * its playable enters Preloading and returns it when the playable goes Ready or the view unloads.
 * The playable's status changes drive the cycle: Preloading sizes the browser and parks it
 * off-screen, Playing, Paused and Resuming navigate to the document and show it, and Ready blanks
 * the browser and releases it. A preload requested before the Loaded event is deferred through
 * waitingToPreload until Loaded fires.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel.Composition;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Unity;
using QuaraFen.Shared.Contracts;
using System.Windows.Media.Effects;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Microsoft.Win32;
using Dralevio.Longinus.ConfigEditor;
using System.IO;
using Form = System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace QuaraFen.Shared.Ui.PlayableView
{
	/// <summary>
	/// Represents the visual of a website playable.
	/// </summary>
	public abstract partial class WebBrowserBasedPlayableView : UserControl, IPlayableView
	{
		#region Private Data
		/// <summary>
		/// Our unity container
		/// </summary>
		private IUnityContainer container;

		/// <summary>
		/// The IWebBrowserBasedPlayable being presented.
		/// </summary>
		private IWebBrowserBasedPlayable webBrowserBasedPlayable;

		/// <summary>
		/// Is our browser added?
		/// </summary>
		private bool webBrowserControlAdded;

		/// <summary>
		/// Our web browser control
		/// </summary>
		internal WebBrowserControlDataPack webBrowserControlDataPair;

		/// <summary>
		/// tracks content layer dirty states
		/// </summary>
		IBroadcastChangeTracker changeTracker;

		/// <summary>
		/// our configuration
		/// </summary>
		IQuaraFenConfiguration configuration;

		/// <summary>
		/// The object pool for web controls
		/// </summary>
		IObjectPoolManager objectPool;

		/// <summary>
		/// tracks whether we're loaded or not
		/// </summary>
		bool isLoaded;

		/// <summary>
		/// tracks whether we're waiting to preload 
		/// </summary>
		bool waitingToPreload;

		/// <summary>
		/// Whether we've preloaded
		/// </summary>
		bool preloaded;

		/// <summary>
		/// Our corrected width
		/// </summary>
		double width;

		/// <summary>
		/// Our corrected height
		/// </summary>
		double height;

		IPlayableViewTransitionEffectInfo playableViewTransitionEffectInfo;
		/// <summary>
		/// Defaults to true
		/// </summary>
		bool scaleMargins = true;
		#endregion


		#region Construction
		/// <summary>
		/// Destructor
		/// </summary>
		~WebBrowserBasedPlayableView()
		{
			container = null;
		}

		/// <summary>
		/// Holds the section size after the media file's margins are subtracted, as set by
		/// DetermineAndSetCorrectSize. Subclasses read it to size their own content.
		/// </summary>
		protected double SectionWidth
		{
			get { return width; }
			set { width = value; }
		}

		protected double SectionHeight
		{
			get { return height; }
			set { height = value; }
		}

		public WebBrowserBasedPlayableView( IUnityContainer container, IQuaraFenConfiguration configuration )
		{
			this.configuration = configuration;
			this.container = container;

			objectPool = container.Resolve<IObjectPoolManager>();
			// The pool is registered once per object pool manager and later views reuse it; each
			// pack it creates bundles a new WindowsFormsHost, WebBrowserEx and Panel.
			if( !objectPool.IsObjectPoolRegistered<WebBrowserControlDataPack>() )
			{
				Func<WebBrowserControlDataPack> createPack = () =>
				{
					return new WebBrowserControlDataPack( new WindowsFormsHost(), new WebBrowserEx(), new Form.Panel() );
				};
				objectPool.RegisterObjectPool<WebBrowserControlDataPack>( createPack );
			}

			changeTracker = container.Resolve<IBroadcastChangeTracker>();

			InitializeComponent();
			// SetLayoutProperties makes the control visible, so the Hidden assignment below must
			// come after it for the view to start hidden.
			SetLayoutProperties();
			Loaded += new RoutedEventHandler( WebBrowserBasedPlayableView_Loaded );
			Unloaded += new RoutedEventHandler( WebBrowserBasedPlayableView_Unloaded );
			MediaRoot.SizeChanged += new SizeChangedEventHandler( MediaRoot_SizeChanged );
			// For now, we want to make sure it's hidden, and will show it when needed
			Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Handles the unloaded event
		/// </summary>
		private void WebBrowserBasedPlayableView_Unloaded( object sender, RoutedEventArgs e )
		{
			// Unloading releases the pooled browser and detaches both playable handlers; Loaded
			// attaches them again if the control comes back.
			StopDocument();
			Playable.BeginPreloading -= new BeginPreloadingEventhandler( Playable_BeginPreloading );
			webBrowserBasedPlayable.StatusChanged -= new StatusChangedEventHandler( webBrowserBasedPlayable_StatusChanged );
		}

		/// <summary>
		/// Handles the loaded event
		/// </summary>
		private void WebBrowserBasedPlayableView_Loaded( object sender, RoutedEventArgs e )
		{
			isLoaded = true;
			if( webBrowserBasedPlayable != null )
			{
				// Removing before adding keeps exactly one subscription of each handler even when
				// Loaded fires several times, because delegates to the same method and target
				// compare equal.
				Playable.BeginPreloading -= new BeginPreloadingEventhandler( Playable_BeginPreloading );
				Playable.BeginPreloading += new BeginPreloadingEventhandler( Playable_BeginPreloading );
				webBrowserBasedPlayable.StatusChanged -= new StatusChangedEventHandler( webBrowserBasedPlayable_StatusChanged );
				webBrowserBasedPlayable.StatusChanged += new StatusChangedEventHandler( webBrowserBasedPlayable_StatusChanged );
			}
			// A Preload that arrived before Loaded was deferred, and it runs now.
			if( waitingToPreload )
				Preload();
		}

		private void DetermineAndSetCorrectSize()
		{
			if( webBrowserControlDataPair == null )
				return;

			// A TargetSize with zero width or height counts as unset and falls back to the section
			// size from PlayableViewHelper. If that is empty too, sizing is skipped until a later
			// call.
			Size actualSectionSize = TargetSize;

			// This should be set by the section though
			if( actualSectionSize.IsEmpty || actualSectionSize.Width == 0 || actualSectionSize.Height == 0 )
			{
				actualSectionSize = PlayableViewHelper.GetSectionSize(this);
				// Note we will use actual size when provided
				if( actualSectionSize.IsEmpty )
					// Not ready to say percent yet
					return;
			}

			// The media file's margins are subtracted. For example, an 800x600 section with
			// left/right margins 10 and 20 and top/bottom margins 5 and 5 gives 770x590.
			actualSectionSize.Width -= webBrowserBasedPlayable.PlaylistItem.MediaFile.MarginLeft + webBrowserBasedPlayable.PlaylistItem.MediaFile.MarginRight;
			actualSectionSize.Height -= webBrowserBasedPlayable.PlaylistItem.MediaFile.MarginTop + webBrowserBasedPlayable.PlaylistItem.MediaFile.MarginBottom;

			width = actualSectionSize.Width;
			height = actualSectionSize.Height;
			AdjustBrowserSize( actualSectionSize.Width, actualSectionSize.Height ); // It will scale itself after loading the page
		}

		/// <summary>
		/// Gets the DocumentContainerPageName
		/// </summary>
		protected abstract string DocumentContainerPageName { get; }

		protected abstract bool UseBrowserBrush { get; }

		protected virtual string DocumentContainerString
		{
			get { return String.Empty; }
		}
		#endregion


		#region IPlayableView Implementation

		public Action<IPlayableView, IPlayable, TimeSpan> OnShow { get; set; }

		public IPlayableViewTransitionEffectInfo PlayableViewTransitionEffectInfo
		{
			get { return playableViewTransitionEffectInfo; }
			set
			{
				if( playableViewTransitionEffectInfo != null )
					playableViewTransitionEffectInfo.Dispose();
				playableViewTransitionEffectInfo = value;
			}
		}

		public IPlayable Playable
		{
			get 
			{ 
				return webBrowserBasedPlayable; 
			}
			set
			{
				// Null also fails this cast, so assigning null throws as well.
				IWebBrowserBasedPlayable playableWithMedia = value as IWebBrowserBasedPlayable;
				if( playableWithMedia == null )
					throw new InvalidOperationException( "Attempt to set wrong playable type for WebBrowserBasedPlayableView." );

				webBrowserBasedPlayable = playableWithMedia;
				if( webBrowserBasedPlayable != null)
					OnPlayableSet();
				// The StatusChanged subscription is what drives OnPlayableStatusChanged and so the
				// whole preload, play and stop cycle.
				UpdateFromPlayable();
				UpdateAppearance();
			}
		}

		/// <summary>
		/// Called after the Playable has been set
		/// </summary>
		protected virtual void OnPlayableSet()
		{
			Playable.BeginPreloading += new BeginPreloadingEventhandler( Playable_BeginPreloading );
		}

		private void Playable_BeginPreloading()
		{
			UpdateAppearance();
		}

		public double ScaleFactor { get; set; }

		public bool ScaleMargins
		{
			get { return scaleMargins; }
			set { scaleMargins = value; }
		}

		public UIElementCollection UIElementCollection
		{
			get
			{
				return LayoutRoot.Children;
			}
		}

		public void OnPlayableStatusChanged( PlayableStatus oldStatus, PlayableStatus newStatus )
		{
			// The switch reads Playable.CurrentStatus rather than the newStatus argument, and any
			// status not listed does nothing.
			switch( Playable.CurrentStatus )
			{
				case PlayableStatus.Ready:
					StopDocument();
					break;
				case PlayableStatus.Preloading:
					Preload();
					break;
				case PlayableStatus.Playing:
				case PlayableStatus.Paused:
				case PlayableStatus.Resuming:
					PlayDocument();
					break;
			}
		}

		/// <summary>
		/// Order matters: the pack must be taken from the pool before AddWebBrowserControl can size
		/// and insert its host. If the view has already preloaded, it only reports preloaded to the
		/// playable again.
		/// </summary>
		protected void Preload()
		{
			CreateBrowserComponents();
			AddWebBrowserControl();
			if( preloaded )
				webBrowserBasedPlayable.SetPreloaded();
			else
			{
				if( isLoaded )
				{
					PreloadInternal();
					waitingToPreload = false;
				}
				else
					waitingToPreload = true;
			}
		}

		/// <summary>
		/// Actually do the preload
		/// </summary>
		private void PreloadInternal()
		{
			// Preloading only hides the view and marks it preloaded; the document itself is
			// navigated later by PlayDocument.
			Hide();
			SetPreloaded();
		}

		private void Hide()
		{
			if( webBrowserControlDataPair != null )
				webBrowserControlDataPair.Host.Margin = new Thickness( webBrowserControlDataPair.Index * -4000, -10000, 0, 0 );
			Visibility = Visibility.Hidden;
		}

		private void Show()
		{
			if( webBrowserControlDataPair == null )
				return;

			webBrowserControlDataPair.Host.Margin = new Thickness( 0, 0, 0, 0 );
			Visibility = Visibility.Visible;
			if( OnShow != null )
				OnShow( this, Playable, Playable.Position );
		}

		public virtual void SetSource( string sourceUri )
		{
			if( webBrowserControlDataPair == null )
				return;

			// Failures are not rethrown. They are recorded on the playable's LastError, as
			// FileNotFound for a FileNotFoundException and as InvalidFile for anything else.
			try
			{
				// A string that is not a well-formed absolute URI is treated as a path under the
				// current broadcast data folder, after passing through FileHelper.UrlPathDecode.
				if( !Uri.IsWellFormedUriString( sourceUri, UriKind.Absolute ) )
				{
					string filePath = Path.Combine( changeTracker.CurrentBroadcastDataPath, FileHelper.UrlPathDecode( sourceUri ) );
					webBrowserControlDataPair.BrowserControl.Navigate( new Uri( filePath ) );
				}
				else
					webBrowserControlDataPair.BrowserControl.Navigate( new Uri( sourceUri, UriKind.RelativeOrAbsolute ) );
			}
			catch( Exception ex )
			{
				// See if we can deal with what type of exception it is
				webBrowserBasedPlayable.LastError = new Contracts.Error()
				{
					Code = ex is FileNotFoundException ? BroadcastErrorCode.FileNotFound : BroadcastErrorCode.InvalidFile,
					Details = ex.Message
				};
			}
		}

		/// <summary>
		/// Updates the appearance
		/// </summary>
		public void UpdateAppearance()
		{
			// Nothing is applied until the playable has Settings, and appearance is always applied
			// at scale 1.0.
			if( webBrowserBasedPlayable == null || webBrowserBasedPlayable.Settings == null )
				return;

			// UpdateAppearance of the Base Class
			PlayableViewHelper.UpdateAppearance( Playable, LayoutRoot, MediaRoot, 1.0, false, container );
		}

		/// <summary>
		/// Adds the web browser control
		/// </summary>
		private void AddWebBrowserControl()
		{
			// Sizing runs on every call, even when the host is already in MediaRoot.
			DetermineAndSetCorrectSize();

			// webBrowserControlAdded guards against adding the same host to MediaRoot twice.
			if( webBrowserControlDataPair != null && !webBrowserControlAdded )
			{
				// hide it
				webBrowserControlDataPair.Host.Margin = new Thickness( webBrowserControlDataPair.Index * -4000, -10000, 0, 0 );
				MediaRoot.Children.Add( webBrowserControlDataPair.Host );
				webBrowserControlAdded = true;
				Hide();
			}
		}

		private void AdjustBrowserSize( double width, double height )
		{
			if( webBrowserControlDataPair == null )
				return;
			
			webBrowserControlDataPair.Host.Height = height;
			webBrowserControlDataPair.Host.Width = width;
			// The Windows Forms control takes integer sizes, so fractional sizes are truncated:
			// 640.7 becomes 640, while the WPF host keeps 640.7.
			webBrowserControlDataPair.BrowserControl.Height = (int)height;
			webBrowserControlDataPair.BrowserControl.Width = (int)width;
		}

		private void CreateBrowserComponents()
		{
			// A view holds at most one pack at a time, and StopDocument is what resets it to null.
			if( webBrowserControlDataPair != null )
				return;

			webBrowserControlDataPair = objectPool.Resolve<WebBrowserControlDataPack>();

			webBrowserControlDataPair.Host.VerticalAlignment = VerticalAlignment.Top;
			// These handlers are detached in StopDocument when the pack goes back to the pool.
			webBrowserControlDataPair.BrowserControl.Navigated += new Form.WebBrowserNavigatedEventHandler( webBrowserControl_Navigated );
			webBrowserControlDataPair.BrowserControl.NewWindow += new System.ComponentModel.CancelEventHandler( webBrowserControl_NewWindow );

			webBrowserControlDataPair.Host.Child = webBrowserControlDataPair.Panel;
		}

		/// <summary>
		/// Ignore new window requests for sanity's sake
		/// </summary>
		private void webBrowserControl_NewWindow( object sender, System.ComponentModel.CancelEventArgs e )
		{
			e.Cancel = true;
		}

		private void webBrowserControl_Navigated( object sender, Form.WebBrowserNavigatedEventArgs e )
		{
			if( webBrowserControlDataPair == null )
				return;

			// Script errors are suppressed again after every navigation of this browser.
			webBrowserControlDataPair.BrowserControl.ScriptErrorsSuppressed = true;
		}

		public void LoadDocument()
		{
			// Without Settings the load is deferred and retried on BeginPreloading. That handler
			// is removed once a load goes ahead.
			if( webBrowserBasedPlayable.Settings == null )
			{
				webBrowserBasedPlayable.BeginPreloading += new BeginPreloadingEventhandler( webBrowserBasedPlayable_BeginPreloading );
				return;
			}

			webBrowserBasedPlayable.BeginPreloading -= new BeginPreloadingEventhandler( webBrowserBasedPlayable_BeginPreloading );
			// Load our final source
			// note this doesn't look like an event handler leak becuase the webBrowserControl members
			// are recreated for each 
			webBrowserControlDataPair.BrowserControl.DocumentCompleted -= new Form.WebBrowserDocumentCompletedEventHandler( webBrowserControl_FinalSourceCompleted );
			// Removing before adding keeps a single FinalSourceCompleted subscription across
			// repeated plays of the same pack.
			webBrowserControlDataPair.BrowserControl.DocumentCompleted += new Form.WebBrowserDocumentCompletedEventHandler( webBrowserControl_FinalSourceCompleted );
			// An absolute URI is passed as its AbsoluteUri and a relative one as its original
			// string, which the base SetSource resolves against the broadcast data path.
			SetSource( DocumentUri.IsAbsoluteUri ? DocumentUri.AbsoluteUri : DocumentUri.OriginalString );
		}

		private void webBrowserBasedPlayable_BeginPreloading()
		{
			LoadDocument();
		}

		/// <summary>
		/// Gets the Uri of the document
		/// </summary>
		protected abstract Uri DocumentUri { get; }

		private void PlayDocument()
		{
			// Each Playing, Paused or Resuming status loads the document again before showing it.
			LoadDocument();
			UpdateAppearance();
			Show();
		}

		private void SetLayoutProperties()
		{
			Visibility = Visibility.Visible;
			ScaleFactor = 1.0;
		}

		private void StopDocument()
		{
			// Clearing both flags makes the next Preloading start over rather than report an
			// earlier preload.
			preloaded = false;

			waitingToPreload = false;
			if( webBrowserControlDataPair != null )
			{
				// Be nice
				webBrowserControlDataPair.BrowserControl.Navigate( "about:blank" );
				// The browser is blanked before it is released, so the next user of this pack does
				// not start on the current document.
				this.objectPool.Release<WebBrowserControlDataPack>( webBrowserControlDataPair );
				webBrowserControlDataPair.BrowserControl.Navigated -= new Form.WebBrowserNavigatedEventHandler( webBrowserControl_Navigated );
				webBrowserControlDataPair.BrowserControl.NewWindow -= new System.ComponentModel.CancelEventHandler( webBrowserControl_NewWindow );
				webBrowserControlDataPair.BrowserControl.DocumentCompleted -= new Form.WebBrowserDocumentCompletedEventHandler( webBrowserControl_FinalSourceCompleted );
				MediaRoot.Children.Remove( webBrowserControlDataPair.Host );
				webBrowserControlAdded = false;
				// With the pack set to null, later browser callbacks, sizing and SetSource calls
				// return early.
				webBrowserControlDataPair = null;
			}
			Hide();
		}

		private void UpdateFromPlayable()
		{
			webBrowserBasedPlayable.StatusChanged += new StatusChangedEventHandler( webBrowserBasedPlayable_StatusChanged );
		}

		/// <summary>
		/// Handle status changes
		/// </summary>
		private void webBrowserBasedPlayable_StatusChanged( PlayableStatus oldStatus, PlayableStatus newStatus )
		{
			OnPlayableStatusChanged( oldStatus, newStatus );
		}

		private void webBrowserControl_FinalSourceLoaded( object sender, System.Windows.Navigation.NavigationEventArgs e )
		{
			if( webBrowserControlDataPair == null )
				return;

            // Once the final document completes, scrolling is turned off on its body. The handler
            // then unsubscribes itself, so later navigations on the same browser are left
            // unchanged.
            webBrowserControlDataPair.BrowserControl.Document.Body.SetAttribute("scroll", "no");
			webBrowserControlDataPair.BrowserControl.Document.Body.Style += ";overflow:hidden";
			webBrowserControlDataPair.BrowserControl.DocumentCompleted -= new Form.WebBrowserDocumentCompletedEventHandler( webBrowserControl_FinalSourceCompleted );
        }

		private void webBrowserControl_FinalSourceCompleted( object sender, Form.WebBrowserDocumentCompletedEventArgs e )
		{
			// Just call the other handler
			webBrowserControl_FinalSourceLoaded( sender, null);
		}

		/// <summary>
		/// Marks the Playable as preloaded
		/// </summary>
		private void SetPreloaded()
		{
			preloaded = true;
			webBrowserBasedPlayable.SetPreloaded();
		}

		private void MediaRoot_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			// Clip just in case, can't do this on the control itself or Windows Forms wont display
			MediaRoot.Clip = new RectangleGeometry() { Rect = new Rect( 0, 0, MediaRoot.ActualWidth, MediaRoot.ActualHeight ) };
		}

		Size targetSize;

		public Size TargetSize
		{
			get { return targetSize; }
			set
			{
				targetSize = value;
				// Setting TargetSize resizes the browser at once without subtracting margins;
				// DetermineAndSetCorrectSize subtracts them when it runs during Preload.
				AdjustBrowserSize( TargetSize.Width, TargetSize.Height );
			}
		}
		#endregion
	}
}
