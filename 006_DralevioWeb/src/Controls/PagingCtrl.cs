/*
 * Renders a pager as a styled div whose links are plain URLs, formed from BaseUrl plus a query in
 * which ActivePageParameterName carries the target page. During OnInit each instance registers
 * itself in a per-request list kept in HttpContext.Items. Every link it builds also carries the
 * current page of each other registered pager under that pager's own parameter name, so paging one
 * list keeps the others in place. Captions come from LoadString by index, which Paging overrides
 * to read from a string table.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dralevio.Collections;
using Dralevio.Common.Text;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:PagingCtrl runat=server></{0}:PagingCtrl>")]
	public class PagingCtrl : WebControl
	{
		/// <summary>
		/// Index 0 is a format that takes the total page count; 1 is previous, 2 next, 3 last.
		/// </summary>
		private static string[] mk_DefaultStrings = new string[]
			{
				"Pages ({0}):",
				"&laquo Prev",
				"Next &raquo;",
				"Last",
			};

		public PagingCtrl( IStringTable ak_StringTable )
		{
			mk_StringTable = ak_StringTable;
			mi_Items = 0;
			mi_ItemsPerPage = 10;
			mi_ActivePage = 1;
			ActivePageParameterName = "page";
			VisiblePageCount = 1;
			Width = new Unit(700);
			Font.Names = new string[] { "verdana", "arial", "helvetica" };
			Font.Size = FontUnit.Point(8);
			ms_BaseUrl = string.Empty;
			mk_Query = new k_UriQuery();
		}

		protected IStringTable mk_StringTable;

		public int Items
		{
			get { return mi_Items; }
			set
			{
				if ( value < 0 )
					mi_Items = 0;
				else
					mi_Items = value;
			}
		}
		protected int mi_Items;

		public int ItemsPerPage
		{
			get { return mi_ItemsPerPage; }
			set
			{
				if ( value < 1 )
					mi_ItemsPerPage = 1;
				else
					mi_ItemsPerPage = value;
			}
		}
		protected int mi_ItemsPerPage;

		public int ActivePage
		{
			get
			{
				// Clamps on read, without storing, because Items and ItemsPerPage can change after
				// ActivePage was set, and their setters do not re-check.
				return Math.Max(1, Math.Min(mi_ActivePage, TotalPages));
			}
			set
			{
				mi_ActivePage = value < 1 ? 1 : value;
			}
		}
		protected int mi_ActivePage;

		public string ActivePageParameterName
		{
			get;
			set;
		}

		public int TotalPages
		{
			get
			{
				// Zero items gives 0, reported as 1; 25 items at 10 per page gives Ceiling(2.5) =
				// 3.
				int i_TotalPages = (int)Math.Ceiling((double)mi_Items / (double)mi_ItemsPerPage);
				return i_TotalPages < 1 ? 1 : i_TotalPages;
			}
		}

		public int FirstItem
		{
			get { return (ActivePage -1) * mi_ItemsPerPage; }
		}

		public int LastItem
		{
			// Inclusive zero-based index; -1 when there are no items.
			get { return Math.Min(mi_Items -1, ActivePage * mi_ItemsPerPage -1); }
		}

		public int VisiblePageCount
		{
			get;
			set;
		}

		public string BaseUrl
		{
			// Includes any page parameters that BuildPageUrl has written into the shared query
			// since BaseUrl was last set.
			get { return ms_BaseUrl + mk_Query.ToString(); }
			set
			{
				// Splits at the first '?': the path is stored separately and the rest, '?'
				// included, is parsed into a fresh query, discarding earlier parameters.
				int i_Idx = value.IndexOf('?');
				if ( i_Idx >= 0 )
				{
					ms_BaseUrl = value.Substring(0, i_Idx);
					mk_Query = new k_UriQuery(value.Substring(i_Idx));
				}
				else
				{
					ms_BaseUrl = value;
					mk_Query = new k_UriQuery();
				}
			}
		}

		protected void CheckPageBounds()
		{
			// Stores the clamped value, unlike the ActivePage getter, because Render reads
			// mi_ActivePage directly.
			if ( mi_ActivePage < 1 )
				mi_ActivePage = 1;
			else if ( mi_ActivePage > TotalPages )
				mi_ActivePage = TotalPages;
		}

		protected virtual string BuildPageUrl( int ai_Page )
		{

			// Writes into the shared mk_Query, so parameters from earlier calls remain until the
			// next call overwrites them.
			mk_Query[ActivePageParameterName] = ai_Page.ToString();
			if ( pagingList != null )
				foreach ( PagingCtrl ctrl in pagingList )
					if ( ctrl.ActivePageParameterName != ActivePageParameterName )
						mk_Query[ctrl.ActivePageParameterName] = ctrl.ActivePage.ToString();

			return ms_BaseUrl + mk_Query.ToString();
		}

		protected virtual string LoadString( int ai_Index )
		{
			return mk_DefaultStrings[ai_Index];
		}

		protected override void OnInit( EventArgs e )
		{
			// The list lives in HttpContext.Items, so one list is shared by every PagingCtrl in a
			// request and dropped when the request ends.
			pagingList = Context.Items["PagingCtrlList"] as List<PagingCtrl>;
			if ( pagingList == null )
				Context.Items["PagingCtrlList"] = pagingList = new List<PagingCtrl>();

			pagingList.Add(this);
		}

		List<PagingCtrl> pagingList;

		protected override void Render( HtmlTextWriter output )
		{
			// Clamps the stored page first, since the rest of Render reads mi_ActivePage rather
			// than the clamping getter.
			CheckPageBounds();
			int i_TotalPages = TotalPages;

			output.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
			output.AddStyleAttribute("text-align", "right");
			output.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, string.Join(",", Font.Names));
			output.AddStyleAttribute(HtmlTextWriterStyle.FontSize, Font.Size.ToString());
			
			output.RenderBeginTag(HtmlTextWriterTag.Div);
			
			output.Write(LoadString(0), i_TotalPages);

			if ( mi_ActivePage > 1 )
			{
				output.Write(' ');
				output.AddAttribute(HtmlTextWriterAttribute.Href, BuildPageUrl(mi_ActivePage - 1), false);
				output.RenderBeginTag(HtmlTextWriterTag.A);
				output.Write(LoadString(1));
				output.RenderEndTag();
			}

			// The window covers VisiblePageCount pages either side: page 5 of 6 with a count of 2
			// gives 3 to 7, then the end is cut to 6 and the start moved back one to 2.
			int i_First = mi_ActivePage - VisiblePageCount;
			if ( i_First < 1 )
				i_First = 1;

			int i_Last = mi_ActivePage + VisiblePageCount;
			if ( i_Last > i_TotalPages )
			{
				i_Last = i_TotalPages;
	
				if ( i_First > 1 )
					--i_First;
			}

			for ( int i = i_First; i <= i_Last; i++ )
			{
				if ( i == mi_ActivePage )
					output.Write(" <b>[{0}]</b>", i);
				else
				{
					output.Write(' ');
			
					output.AddAttribute(HtmlTextWriterAttribute.Href, BuildPageUrl(i), false);
					output.RenderBeginTag(HtmlTextWriterTag.A);
					output.Write(i);
					output.RenderEndTag();
				}
			}

			if ( mi_ActivePage < i_TotalPages )
			{
				output.Write(' ');
				output.AddAttribute(HtmlTextWriterAttribute.Href, BuildPageUrl(mi_ActivePage + 1), false);
				output.RenderBeginTag(HtmlTextWriterTag.A);
				output.Write(LoadString(2));
				output.RenderEndTag();
			}

			// A Last link appears only when the window stops before the final page; there is no
			// matching First link.
			if ( i_Last < i_TotalPages )
			{
				output.Write("  ...  ");
				output.AddAttribute(HtmlTextWriterAttribute.Href, BuildPageUrl(i_TotalPages), false);
				output.RenderBeginTag(HtmlTextWriterTag.A);
				output.Write(LoadString(3));
				output.RenderEndTag();
			}

			output.RenderEndTag();
		}
		protected string ms_BaseUrl;
		protected k_UriQuery mk_Query;
	}
}
