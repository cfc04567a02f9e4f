/*
 * Renders a postback-driven pager inside a span. It writes a page-count label, previous and first
 * links, a window of numbered page links, then last and next links, and each link posts back with
 * a short argument string. RaisePostBackEvent parses that argument, moves SelectedPage, clamps it
 * with CheckPageBounds and raises SelectedPageChanged only if the page actually moved. The four
 * counters live in private fields, are clamped whenever a setter runs, and survive postbacks by
 * being packed into one ViewState entry. Derived classes can replace the link captions by
 * overriding GetLinkText.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:FormPaging runat=server/>")]
	public class FormPaging : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// Indexed by e_LinkType's numeric value, so the order here must match the enum: First,
		/// Last, Previous, Next, then the page-count format whose {0} receives the total.
		/// </summary>
		protected static readonly string[] mk_DefaultStrings = new string[]{ "First", "Last", "&laquo; Prev", "Next &raquo;", "Pages ({0}):" };

		protected enum e_LinkType
		{
			First,
			Last,
			Previous,
			Next,
			TotalPages
		}

		/// <summary>
		/// Override to supply other captions; the TotalPages entry is used as a format string, so a
		/// replacement needs a {0} placeholder for the count to appear.
		/// </summary>
		protected virtual string GetLinkText( e_LinkType ae_Type )
		{
			return mk_DefaultStrings[(int)ae_Type];
		}

		public FormPaging() :
			base(HtmlTextWriterTag.Span)
		{
			mi_ItemCount = 0;
			mi_ItemsPerPage = 25;

			mi_SelectedPage = 1;
			mi_VisiblePageLinks = 5;
		}

		public int ItemCount
		{
			get { return mi_ItemCount; }
			set
			{
				mi_ItemCount = value > 0 ? value : 0;
				CheckPageBounds();
			}
		}

		public int ItemsPerPage
		{
			get { return mi_ItemsPerPage; }
			set
			{
				// Values below 1 become 1, so TotalPages never divides by zero.
				mi_ItemsPerPage = value > 1 ? value : 1;
				CheckPageBounds();
			}
		}

		public int SelectedPage
		{
			get { return mi_SelectedPage; }
			set
			{
				// CheckPageBounds stores its clamped value back through this same setter; the
				// nested call then finds the value in range and stops.
				mi_SelectedPage = value;
				CheckPageBounds();
			}
		}
	
		public int VisiblePageLinks
		{
			get { return mi_VisiblePageLinks; }
			set { mi_VisiblePageLinks = value; }
		}
	
		public int TotalPages
		{
			get
			{
				// Ceiling division in integers: 51 items at 25 per page gives (51 + 24) / 25 = 3.
				// Zero items yields 0, reported as one page so the pager always has a current
				// page.
				int i_TotalPages = (ItemCount + ItemsPerPage - 1) / ItemsPerPage;
				return i_TotalPages < 1 ? 1 : i_TotalPages;
			}
		}

		public int FirstItem
		{
			get { return (SelectedPage - 1) * ItemsPerPage; }
		}

		public int LastItem
		{
			// Zero-based and inclusive; on the last page it stops at ItemCount - 1, e.g. page 3 of
			// 51 items at 25 per page gives Min(50, 74) = 50. With no items it is -1, below
			// FirstItem.
			get { return Math.Min(ItemCount - 1, SelectedPage * ItemsPerPage - 1); }
		}
		#region Implementation
		protected void CheckPageBounds()
		{
			if ( SelectedPage < 1 )
				SelectedPage = 1;
			else if ( SelectedPage > TotalPages )
				SelectedPage = TotalPages;
		}

		protected override object SaveViewState()
		{
			// The array is written into ViewState before the base call so that base.SaveViewState
			// includes it.
			this.ViewState["state"] = new[]{ mi_ItemCount, mi_ItemsPerPage, mi_SelectedPage, mi_VisiblePageLinks };

			return base.SaveViewState();
		}

		protected override void LoadViewState( object savedState )
		{
			// The base call must come first: it repopulates ViewState from savedState, and only
			// then can the array be read back in the order SaveViewState wrote it.
			base.LoadViewState(savedState);

			int[] ai_State = (int[])this.ViewState["state"];
		
			mi_ItemCount = ai_State[0];
			mi_ItemsPerPage = ai_State[1];
			mi_SelectedPage = ai_State[2];
			mi_VisiblePageLinks = ai_State[3];

			// The fields are assigned directly, bypassing the setters' checks while values are
			// half restored; one clamp afterwards brings the page back in range.
			CheckPageBounds();
		}

		protected override void RenderContents( HtmlTextWriter writer )
		{
			base.RenderContents(writer);

			CheckPageBounds();

			int i_TotalPages = TotalPages;
			int i_Page = SelectedPage;
			int i_VisibleLinks = VisiblePageLinks;

			writer.Write(GetLinkText(e_LinkType.TotalPages), i_TotalPages);
			writer.Write(' ');

			// The window is centred near the current page and spans VisiblePageLinks + 1 numbers
			// inclusive: page 10 of 20 with 5 visible gives 8 to 13.
			int i_First = Math.Max(i_Page - i_VisibleLinks / 2, 1);
			int i_Last = i_First + i_VisibleLinks;

			// Near the end the window is pulled back from the last page: page 10 of 11 with 5
			// visible gives 6 to 11.
			if ( i_Last > i_TotalPages )
			{
				i_Last = i_TotalPages;
				i_First = Math.Max(i_Last - i_VisibleLinks, 1);
			}

			// The postback arguments written here ("prev", "first", "go:N", "last", "next") are
			// the ones RaisePostBackEvent switches on, so both sides must use the same strings.
			if ( SelectedPage > 1 )
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, this.Page.ClientScript.GetPostBackClientHyperlink(this, "prev"), false);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(GetLinkText(e_LinkType.Previous));
				writer.RenderEndTag();
				writer.Write(' ');
			}

			// A First link and ellipsis appear only when page 1 falls outside the window.
			if ( i_First > 1 )
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, this.Page.ClientScript.GetPostBackClientHyperlink(this, "first"), false);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(GetLinkText(e_LinkType.First));
				writer.RenderEndTag();
				writer.Write("  ...  ");
			}
			// With zero or negative VisiblePageLinks no page numbers are written, though the First
			// and Last links may still appear.
			if ( i_VisibleLinks > 0 )
			{
				for ( int i = i_First; i <= i_Last; i++ )
				{
					// The current page is shown bold in brackets rather than as a link.
					if ( i == i_Page )
						writer.Write(" <b>[{0}]</b>", i);
					else
					{
						writer.Write(' ');
						writer.AddAttribute(HtmlTextWriterAttribute.Href, this.Page.ClientScript.GetPostBackClientHyperlink(this, string.Format("go:{0}", i)), false);
						writer.RenderBeginTag(HtmlTextWriterTag.A);
						writer.Write(i);
						writer.RenderEndTag();
					}
				}
			}
			if ( i_Last < i_TotalPages )
			{
				writer.Write("  ...  ");
				writer.AddAttribute(HtmlTextWriterAttribute.Href, this.Page.ClientScript.GetPostBackClientHyperlink(this, "last"), false);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(GetLinkText(e_LinkType.Last));
				writer.RenderEndTag();
			}
			if ( i_Page < i_TotalPages )
			{
				writer.Write(' ');
				writer.AddAttribute(HtmlTextWriterAttribute.Href, this.Page.ClientScript.GetPostBackClientHyperlink(this, "next"), false);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(GetLinkText(e_LinkType.Next));
				writer.RenderEndTag();
			}
		}

		public event EventHandler SelectedPageChanged;

		protected void Fire_SelectedPageChaged()
		{
			if ( SelectedPageChanged != null )
				SelectedPageChanged(this, EventArgs.Empty);
		}

		#region IPostBackEventHandler Members

		public void RaisePostBackEvent( string eventArgument )
		{
			int i_Old = SelectedPage;
			// Splitting on ':' leaves the command in element 0 and, for "go", the page number in
			// element 1. An unknown command leaves the page unchanged, and a "go" with a missing
			// or non-numeric number throws from int.Parse.
			string[] as_Args = eventArgument.Split(':');
			switch ( as_Args[0] )
			{
				case "first": SelectedPage = 1; break;
				case "last": SelectedPage = TotalPages; break;
				// Prev and next go through the clamping setter, so prev on page 1 stays on page 1.
				case "prev": --SelectedPage; break;
				case "next": ++SelectedPage; break;
				case "go": SelectedPage = int.Parse(as_Args[1]); break;
			}

			CheckPageBounds();

			// The comparison is made after clamping, so a request that lands on the same page
			// raises no event.
			if ( i_Old != SelectedPage )
				Fire_SelectedPageChaged();
		}
		#endregion
		#endregion
		#region Attributes
		#region Fields
		private int mi_ItemCount;
		private int mi_ItemsPerPage;

		private int mi_SelectedPage;
		private int mi_VisiblePageLinks;
		#endregion
		#endregion
	}
}
