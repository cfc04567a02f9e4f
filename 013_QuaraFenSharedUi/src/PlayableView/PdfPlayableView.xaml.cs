using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Form = System.Windows.Forms;
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Playable;
using QuaraFen.Shared.Ui.Properties;

namespace QuaraFen.Shared.Ui.PlayableView
{
	[Export(typeof(IPlayableView)), PartCreationPolicy(CreationPolicy.NonShared), ExportMetadata("PlayableName", "Pdf")]
	public partial class PdfPlayableView : WebBrowserBasedPlayableView
	{
		#region Private Variables
		IUnityContainer container;
		#endregion


		#region Constructor
		/// <summary>
		/// Initializes a new instance of the PdfPlayableView class.
		/// </summary>
		[ImportingConstructor]
		public PdfPlayableView( IUnityContainer container ) :
			base( container, container.Resolve<IQuaraFenConfiguration>() )
		{
			this.container = container;
		}
		#endregion


		#region WebBrowserBasedPlayableView Overrides

		protected override void OnPlayableSet()
		{
			base.OnPlayableSet();
		}

		protected override string DocumentContainerPageName
		{
			// These casts assume the playable is a PdfPlayable; any other type gives null and then
			// a NullReferenceException.
			get { return ( Playable as PdfPlayable ).DocumentContainerPageName; }
		}

		protected override Uri DocumentUri
		{
			get { return ( Playable as PdfPlayable ).GetWebPageUri(); }

		}

		protected override bool UseBrowserBrush
		{
			get { return false; }
		}

		public override void SetSource( string sourceUri )
		{
			if( webBrowserControlDataPair == null )
				return;

			string htmlString = Properties.Resources.PdfWebPage;
			// Placeholders one and two take the section size without margins, formatted with the
			// current culture.
			htmlString = htmlString.Replace( "{1}", this.SectionWidth.ToString() );
			htmlString = htmlString.Replace( "{2}", this.SectionHeight.ToString() );

			// Backslashes in file paths are escaped for the page's script
			// Fine for Windows but unix paths will be valid despite not needing this ( but not messing it up )
			htmlString = htmlString.Replace( "{0}", sourceUri.Replace(  "\\", "\\\\" ));
			
			// now we need to temporarily save it somewhere so it can be loaded, we just use the temp path
			string tmpFilename = Path.GetTempFileName();

			// The page goes to a new temporary file because the browser navigates to a file, not
			// to a string.
			using( StreamWriter w = new StreamWriter( tmpFilename ) )
				w.Write( htmlString );

			// now we want to set up delegates to delete the file again when we're done
			Action<object, Form.WebBrowserDocumentCompletedEventArgs> navigatedAction = null;
			// The handler deletes the temporary file on the first completed document and then
			// removes itself, so only one file is removed per call.
			navigatedAction = new Action<object, Form.WebBrowserDocumentCompletedEventArgs>( ( s, e ) =>
				{
					try
					{
						// A failed delete is ignored, so the file can stay in the temp folder.
						System.IO.File.Delete( tmpFilename );
					}
					catch
					{
						// meh
					}
					if( webBrowserControlDataPair != null )
						webBrowserControlDataPair.BrowserControl.DocumentCompleted -= new Form.WebBrowserDocumentCompletedEventHandler( navigatedAction );
				} );
			webBrowserControlDataPair.BrowserControl.DocumentCompleted += new Form.WebBrowserDocumentCompletedEventHandler( navigatedAction );

			webBrowserControlDataPair.BrowserControl.Navigate( tmpFilename );
		}
		#endregion
	}
}
