/*
 * Renders a horizontal tab strip from TabMenuLink entries declared as child elements, styled from
 * an XML configuration file named by ConfigPath. CreateChildControls loads that file and builds
 * one table row with a cell per visible link, plus optional spacer cells, then adds a line table
 * above or below it as configured. Each tab cell holds one nested table per visual state, and a
 * registered SetTabState script swaps between them on hover. Clicking an enabled tab either
 * navigates to its URL or posts back with the link's ID. RaisePostBackEvent turns that postback
 * into a Click event whose sender is the link.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using Dralevio.Common.Text;

namespace Dralevio.Web.Controls
{
	/// <summary>
	/// Settings for one tab, held as a plain object rather than a control. TabMenu keeps its list
	/// in a field, not in view state, so links and Active flags set in code must be set again on
	/// each request.
	/// </summary>
	[ToolboxData("<{0}:TabMenuLink runat=server/>")]
	public class TabMenuLink
	{
		//-----------------------------------------------------------------------

		private IStringTable	mk_StringTable;
		private bool			mb_Active;
		private bool			mb_Enabled;
		private string			ms_ID;
		private string			ms_Img;
		private string			ms_InactiveImg;
		private string			ms_Name;
		private string			ms_OnClientMouseOut;
		private string			ms_OnClientMouseOver;
		private string			ms_Style;
		private string			ms_Target;
		private string			ms_Text;
		private int				mi_TextId;
		private string			ms_URL;
		private bool			mb_Visible;

		//-----------------------------------------------------------------------

		public TabMenuLink(IStringTable ak_StringTable)
		{
			mk_StringTable	= ak_StringTable;
			mb_Active		= false;
			mb_Enabled		= true;
			ms_ID			= null;
			ms_Img			= null;
			ms_InactiveImg	= null;
			ms_Name			= null;
			ms_OnClientMouseOut = null;
			ms_OnClientMouseOver = null;
			// Empty, not null, because BuildMenuTable compares against string.Empty to fall back
			// to the "default" style.
			ms_Style		= string.Empty;
			ms_Target		= null;
			ms_Text			= null;
			mi_TextId		= -1;
			// An empty URL makes a click post back instead of navigating.
			ms_URL			= string.Empty;
			mb_Visible		= true;
		}

		//-----------------------------------------------------------------------

		public TabMenuLink(IStringTable ak_StringTable, string as_URL, string as_Text, bool ab_Active)
			: this(ak_StringTable)
		{
			ms_URL				= as_URL;
			ms_Text				= as_Text;
			mb_Active			= ab_Active;
		}

		//-----------------------------------------------------------------------
		// public properties
		//-----------------------------------------------------------------------

		public bool	Active
		{
			get { return mb_Active; }
			set { mb_Active = value; }
		}

		//-----------------------------------------------------------------------

		public bool	Enabled
		{
			get { return mb_Enabled; }
			set { mb_Enabled = value; }
		}
		
		//-----------------------------------------------------------------------

		public string	ID
		{
			get { return ms_ID; }
			set { ms_ID = value; }
		}

		//-----------------------------------------------------------------------

		[UrlProperty]
		public string	Img
		{
			get { return ms_Img; }
			set { ms_Img = value; }
		}

		//-----------------------------------------------------------------------

		[UrlProperty]
		public string	InactiveImg
		{
			get { return ms_InactiveImg; }
			set { ms_InactiveImg = value; }
		}

		//-----------------------------------------------------------------------

		public string	Name
		{
			// Falls back to ID, so ActiveLinkName and the name attribute of the tab's middle cell
			// use the ID when no Name was given.
			get { return ms_Name ?? ID; }
			set { ms_Name = value; }
		}

		//-----------------------------------------------------------------------

		public string OnClientMouseOut
		{
			get { return ms_OnClientMouseOut; }
			set { ms_OnClientMouseOut = value; }
		}

		//-----------------------------------------------------------------------

		public string OnClientMouseOver
		{
			get { return ms_OnClientMouseOver; }
			set { ms_OnClientMouseOver = value; }
		}

		//-----------------------------------------------------------------------

		public string	Style
		{
			get { return ms_Style; }
			set { ms_Style = value; }
		}
		
		//-----------------------------------------------------------------------

		public string	Target
		{
			// Defaults to "_self", which CreateTabCell turns into a same-window location.href
			// jump.
			get { return ms_Target ?? "_self"; }
			set { ms_Target = value; }
		}
		
		//-----------------------------------------------------------------------

		public string	Text
		{
			get
			{
				// Fetched from the string table by TextId the first time Text is read while no
				// explicit text is set, then cached in ms_Text.
				if (ms_Text == null)
					ms_Text	= mk_StringTable.Load(mi_TextId);

				return ms_Text;
			}
			set { ms_Text = value; }
		}

		//-----------------------------------------------------------------------

		public int		TextId
		{
			get { return mi_TextId; }
			set
			{
				mi_TextId	= value;
				// Dropping the cached text makes the next Text read reload from the new id; an
				// explicit Text set afterwards still wins.
				ms_Text		= null;
			}
		}
		
		//-----------------------------------------------------------------------

		[UrlProperty]
		public string	URL
		{
			get { return ms_URL; }
			set { ms_URL = value; }
		}
		
		//-----------------------------------------------------------------------

		public bool		Visible
		{
			get { return mb_Visible; }
			set { mb_Visible = value; }
		}
		
		//-----------------------------------------------------------------------
	}

	//=======================================================================

	[
		ParseChildren(typeof(TabMenuLink), ChildrenAsProperties = true, DefaultProperty = "TabLinks"),
		ToolboxData("<{0}:TabMenu runat=server></{0}:TabMenu>")
	]
	public class TabMenu : Control, INamingContainer, IPostBackEventHandler
	{
		private List<TabMenuLink>	mk_Links			= new List<TabMenuLink>();
		/// <summary>
		/// With the defaults, a 3px spacer cell precedes the first visible tab and, since
		/// IndentSize is empty, no spacer goes between tabs.
		/// </summary>
		private bool				mb_IndentFirst		= true;
		private Unit				mr_IndentFirstSize	= Unit.Pixel(3);
		private Unit				mr_IndentSize		= Unit.Empty;
		/// <summary>
		/// Filled by ReadConfig at the start of CreateChildControls; the table classes, state
		/// images and tab styles used while building come from it.
		/// </summary>
		private k_Configuration		mk_Configuration	= new k_Configuration();

		public event EventHandler Click;

		//-----------------------------------------------------------------------

		public TabMenuLink	ActiveLink
		{
			get
			{
				// Returns the first active link, or null when none is active.
				foreach (TabMenuLink lk_Link in mk_Links)
					if (lk_Link.Active)
						return lk_Link;

				return null;
			}

			set
			{
				// Marks only the given link active and clears the rest; null clears all. Active is
				// read only when child controls are built, so a change after that point does not
				// show in the output.
				foreach (TabMenuLink lk_Link in mk_Links)
					lk_Link.Active	= (lk_Link == value);
			}
		}

		public	string	ActiveLinkName
		{
			get
			{
				foreach (TabMenuLink lk_Link in mk_Links)
					if (lk_Link.Active)
						return lk_Link.Name;

				return null;
			}

			set
			{
				// Matches by Name, which falls back to ID. Every link with that name becomes
				// active, and null matches links that have neither a Name nor an ID.
				foreach (TabMenuLink lk_Link in mk_Links)
					lk_Link.Active	= (lk_Link.Name == value);
			}
		}
		//-----------------------------------------------------------------------

		public bool	CausesValidation
		{
			get { return (bool?)ViewState["CausesValidation"] ?? true; }
			set { ViewState["CausesValidation"] = value; }
		}
		
		//-----------------------------------------------------------------------

		[UrlProperty]
		public string	ConfigPath
		{
			get { return ms_ConfigPath; }
			set { ms_ConfigPath = value; }
		}
		private string	ms_ConfigPath;
		
		//-----------------------------------------------------------------------

		public bool			IndentFirst
		{
			get { return mb_IndentFirst; }
			set { mb_IndentFirst = value; }
		}
		
		//-----------------------------------------------------------------------

		public Unit			IndentFirstSize
		{
			get { return mr_IndentFirstSize; }
			set { mr_IndentFirstSize = value; }
		}

		//-----------------------------------------------------------------------

		public Unit			IndentSize
		{
			get { return mr_IndentSize; }
			set { mr_IndentSize = value; }
		}
		
		//-----------------------------------------------------------------------

		public List<TabMenuLink> TabLinks
		{
			get { return mk_Links; }
		}
		
		//-----------------------------------------------------------------------
		// private methods
		//-----------------------------------------------------------------------

		private HtmlTable	BuildMenuTable()
		{
			HtmlTable					lk_MenuTable	= new HtmlTable();
			lk_MenuTable.CellPadding					= 0;
			lk_MenuTable.CellSpacing					= 0;
			lk_MenuTable.Border							= 0;
			lk_MenuTable.Attributes["class"]			= mk_Configuration.ms_Class;
			// Inside this naming container the table's client ID is prefixed with the menu's own
			// ID.
			lk_MenuTable.ID								= "Table";

			HtmlTableRow				lk_ByTabsRow	= new HtmlTableRow();
			HtmlTableCell				lk_IndentCell;

			// Tracks the first visible link so hidden links never get spacers. Example: links A
			// (hidden), B and C, with IndentFirst set and IndentSize 5px, give the cells
			// [3px][B][5px][C].
			bool						lb_IsFirst		= true;

			foreach (TabMenuLink lk_Link in mk_Links)
			{
				if (!lk_Link.Visible)
					continue;

				if (lb_IsFirst)
				{
					lb_IsFirst	= false;

					if (mb_IndentFirst)
					{
						lk_IndentCell	= new HtmlTableCell();
						lk_IndentCell.Style["width"] = mr_IndentFirstSize.ToString();
						lk_ByTabsRow.Cells.Add(lk_IndentCell);
					}
				}
				else if (mr_IndentSize.IsEmpty == false)
				{
					lk_IndentCell				= new HtmlTableCell();
					lk_IndentCell.Style["width"] = mr_IndentSize.ToString();
					lk_ByTabsRow.Cells.Add(lk_IndentCell);
				}

				// Uses the link's named style, falling back to "default" when the link names none
				// or the configuration has no style by that name.
				k_Configuration.k_TabStyle	lk_TabStyle	= null;

				if (lk_Link.Style != string.Empty)
					lk_TabStyle	= mk_Configuration.GetStyle(lk_Link.Style);

				if (lk_TabStyle == null)
					lk_TabStyle	= mk_Configuration.GetStyle("default");

				lk_ByTabsRow.Cells.Add(CreateTabCell(lk_Link, lk_TabStyle));
			}

			lk_MenuTable.Rows.Add(lk_ByTabsRow);

			return lk_MenuTable;
		}
		
		//-----------------------------------------------------------------------
		
		protected override void CreateChildControls()
		{
			// Must come first, because BuildMenuTable and the line table below read classes and
			// styles from the loaded configuration.
			ReadConfig();

			HtmlTable				lk_MenuTable	= BuildMenuTable();

			TabMenuLink				lk_ActiveTab	= ActiveLink;
			string					ls_ActiveTab	= "none";

			if (lk_ActiveTab != null)
				ls_ActiveTab	= lk_ActiveTab.Name;

			// Records the active tab's Name, or "none", as an attribute on the rendered table.
			lk_MenuTable.Attributes["ActiveTab"]	= ls_ActiveTab;

			HtmlTable				lk_TabLine		= new HtmlTable();
			lk_TabLine.CellPadding					= 0;
			lk_TabLine.CellSpacing					= 0;
			lk_TabLine.Border						= 0;
			lk_TabLine.Attributes["class"]			= mk_Configuration.ms_LineClass;

			HtmlTableRow			lk_LineRow		= new HtmlTableRow();
			HtmlTableCell 			lk_LineCell		= new HtmlTableCell();
			lk_LineCell.Attributes["class"]			= mk_Configuration.ms_LineCellClass;

			lk_LineRow.Cells.Add(lk_LineCell);
			lk_TabLine.Rows.Add(lk_LineRow);

			// "bottom" puts the line table after the tabs and "top" before them; any other value
			// leaves the line out.
			if (mk_Configuration.ms_LineStyle == "bottom")
			{
				Controls.Add(lk_MenuTable);
				Controls.Add(lk_TabLine);
			}
			else if (mk_Configuration.ms_LineStyle == "top")
			{
				Controls.Add(lk_TabLine);
				Controls.Add(lk_MenuTable);
			}
			else
				Controls.Add(lk_MenuTable);
		}
		
		//-----------------------------------------------------------------------
		
		private HtmlTableCell	CreateTabCell(TabMenuLink ak_Link, k_Configuration.k_TabStyle ak_TabStyle)
		{
			HtmlTableCell	lk_Cell			= new HtmlTableCell();

			// A disabled link uses the Disabled state even when it is marked Active.
			k_Configuration.k_TabState	lk_TabState;
			
			if (ak_Link.Enabled)
				lk_TabState	= ak_Link.Active ? ak_TabStyle.Active : ak_TabStyle.Inactive;
			else
				lk_TabState	= ak_TabStyle.Disabled;

			// The visible state table is the cell's first table, which is index 0 for SetTabState.
			lk_Cell.Controls.Add(CreateTabState(ak_Link, lk_TabState, true));

			// The hidden hover table, index 1, is created only for enabled, inactive tabs whose
			// style defines a hover state.
			if (ak_Link.Enabled && ak_Link.Active == false && ak_TabStyle.Hovered.IsEmpty == false)
				lk_Cell.Controls.Add(CreateTabState(ak_Link, ak_TabStyle.Hovered, false));

			if (ak_Link.Enabled)
			{
				string				ls_ClickAction	= string.Empty;

				// The validation check is prepended only when the page has validators; a failed
				// client check returns false before any navigation or postback.
				if (CausesValidation && Page != null && Page.Validators.Count > 0)
				{
					ls_ClickAction	+= "if (CheckIsNotValid()) return false;";
					RegisterCheckIsNotValid();
				}

				// With a URL, the click navigates in the same window when Target is empty or
				// "_self" in any letter case, and otherwise calls window.open with Target as the
				// window name. Without a URL, it posts back to this control with the link's ID as
				// the argument.
				if (ak_Link.URL != null && ak_Link.URL.Length > 0)
				{
					if (string.IsNullOrEmpty(ak_Link.Target) || ak_Link.Target.ToLower() == "_self")
						ls_ClickAction	+= string.Format("location.href = '{0}';", ak_Link.URL);
					else
						ls_ClickAction	+= string.Format("window.open('{0}', '{1}');", ak_Link.URL, ak_Link.Target);
				}
				else
					ls_ClickAction	+= Page.ClientScript.GetPostBackEventReference(this, ak_Link.ID) + ";";

				// Ends every click with return false so the browser takes no default action for
				// it.
				ls_ClickAction	+= "return false;";

				lk_Cell.Attributes["onclick"]			= ls_ClickAction;

				// Hover swapping is wired under the same condition that created the hover table,
				// so index 1 exists whenever these handlers run.
				if (ak_Link.Active == false && ak_TabStyle.Hovered.IsEmpty == false)
				{
					lk_Cell.Attributes["onmouseover"]	= "SetTabState(this, 1);";
					lk_Cell.Attributes["onmouseout"]	= "SetTabState(this, 0);";
				}

				// Custom handlers run after the built-in state swap; when there is no hover table
				// they make up the whole attribute.
				if (string.IsNullOrEmpty(ak_Link.OnClientMouseOver) == false)
					lk_Cell.Attributes["onmouseover"]	+= ak_Link.OnClientMouseOver;

				if (string.IsNullOrEmpty(ak_Link.OnClientMouseOut) == false)
					lk_Cell.Attributes["onmouseout"]	+= ak_Link.OnClientMouseOut;

				// Registered once per page for this control type and shared by all tabs of all
				// menus.
				RegisterSetTabState();
			}

			return lk_Cell;
		}
		
		//-----------------------------------------------------------------------
		
		private HtmlControl	CreateTabState(TabMenuLink ak_Link, k_Configuration.k_TabState ak_TabState, bool ab_Visible)
		{
			HtmlTable					lk_Table		= new HtmlTable();
			// Hidden state tables are sent with display:none so that SetTabState can reveal them
			// on the client.
			lk_Table.Style[HtmlTextWriterStyle.Display]=ab_Visible ? "" : "none";
			lk_Table.Rows.Add(new HtmlTableRow());
			lk_Table.CellPadding						= 0;
			lk_Table.CellSpacing						= 0;

			HtmlTableCell				lk_CellLeft		= new HtmlTableCell();
			HtmlTableCell				lk_CellMiddle	= new HtmlTableCell();
			HtmlTableCell				lk_CellRight	= new HtmlTableCell();

			HtmlImage					lk_ImgLeft		= new HtmlImage();
			HtmlImage					lk_ImgRight		= new HtmlImage();

			lk_ImgLeft.Src								= ak_TabState.ms_LeftImg;
			lk_ImgLeft.Alt								= string.Empty;
			lk_ImgRight.Src								= ak_TabState.ms_RightImg;
			lk_ImgRight.Alt								= string.Empty;

			lk_CellLeft.Controls.Add(lk_ImgLeft);
			lk_CellRight.Controls.Add(lk_ImgRight);

			lk_CellLeft.Attributes["class"]				= ak_TabState.ms_LeftClass;
			lk_CellMiddle.Attributes["class"]			= ak_TabState.ms_MiddleClass;
			lk_CellMiddle.Attributes["name"]			= ak_Link.Name;
			lk_CellRight.Attributes["class"]			= ak_TabState.ms_RightClass;

			// The middle image is resolved relative to this control, so "~/" paths in the
			// configuration work.
			lk_CellMiddle.Style[HtmlTextWriterStyle.BackgroundImage]	= "url('" + ResolveUrl(ak_TabState.ms_MiddleImg) + "')";

			HtmlGenericControl			lk_Text			= new HtmlGenericControl("span");
			lk_Text.Style[HtmlTextWriterStyle.WhiteSpace]	= "nowrap";
			lk_Text.Attributes["class"]					= ak_TabState.ms_TextClass;

			// Only enabled tabs get tabindex 0, which makes them reachable by keyboard.
			if (ak_Link.Enabled)
				lk_Text.Attributes["tabindex"]			= "0";

			if (ak_Link.Img != null && ak_Link.Img.Length > 0)
			{
				HtmlImage				lk_Image		= new HtmlImage();
				lk_Image.Alt							= ak_Link.Text;
				lk_Image.Attributes["class"]			= ak_TabState.ms_ImgClass;
				// Active tabs use Img; inactive ones use InactiveImg if it is set, else Img. The
				// link text doubles as the image's alt text.
				lk_Image.Src							= ak_Link.Active ? ak_Link.Img :
														  (ak_Link.InactiveImg != null ? ak_Link.InactiveImg : ak_Link.Img);

				lk_Text.Controls.Add(lk_Image);
				lk_Text.Style[HtmlTextWriterStyle.MarginRight] = "8px";
			}

			lk_Text.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(ak_Link.Text)));
			lk_CellMiddle.Controls.Add(lk_Text);

			lk_Table.Rows[0].Cells.Add(lk_CellLeft);
			lk_Table.Rows[0].Cells.Add(lk_CellMiddle);
			lk_Table.Rows[0].Cells.Add(lk_CellRight);

			return lk_Table;
		}
		
		//-----------------------------------------------------------------------
		
		private void	ReadConfig()
		{
			string					ls_Path;

			// A rooted ConfigPath is used as is; otherwise it is resolved against the folder of
			// the requested page's physical file. Example: page C:\site\admin\page.aspx with
			// "..\tabs.xml" gives C:\site\tabs.xml. ConfigPath must be set, because Path.Combine
			// rejects null.
			if (Path.IsPathRooted(ms_ConfigPath))
				ls_Path				= ms_ConfigPath;
			else
			{
				ls_Path				= Path.Combine(Path.GetPathRoot(Page.Request.PhysicalPath), Path.GetDirectoryName(Page.Request.PhysicalPath));

				ls_Path				= Path.GetFullPath(Path.Combine(ls_Path, ms_ConfigPath));
			}

			mk_Configuration.LoadXml(ls_Path);
		}
		
		//-----------------------------------------------------------------------
		
		private void	RegisterCheckIsNotValid()
		{
			if (Page == null || Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "CheckIsNotValid"))
				return;

			// Returns true only when ASP.NET's Page_ClientValidate exists and reports a failure,
			// so pages without client validation always let the click proceed.
			string	ls_Script	= @"
			<script type=""text/javascript"">
			/* <![CDATA[ */
				function CheckIsNotValid()
				{
					return (typeof(Page_ClientValidate) == 'function' && !Page_ClientValidate());
				}
			/* ]]> */
			</script>";

			Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CheckIsNotValid", ls_Script);
		}
		
		//-----------------------------------------------------------------------
		
		private void	RegisterSetTabState()
		{
			if (Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "TabMenu_SetTabState") == false)
			{
				// Shows the descendant table at the given index and hides the others. A tab cell
				// contains only its state tables, so 0 is the normal state and 1 the hover state.
				string	ls_Script	= @"
			<script type=""text/javascript"">
			/* <![CDATA[ */
				function SetTabState(ak_Tab, ai_StateIdx)
				{
					var lk_States = ak_Tab.getElementsByTagName(""table"");

					for (var i = 0; i < lk_States.length; i++)
						lk_States[i].style.display = (i == ai_StateIdx) ? """" : ""none"";
				}
			/* ]]> */
			</script>";

				Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "TabMenu_SetTabState", ls_Script);
			}
		}

		//-----------------------------------------------------------------------
		// IPostBackEventHandler interface
		//-----------------------------------------------------------------------
		
		public void RaisePostBackEvent(string eventArgument)
		{
			if (Click == null)
				return;

			// Finds the first link whose ID equals the postback argument. A disabled match raises
			// nothing, and the sender passed to Click is the link, not the menu.
			foreach (TabMenuLink lk_Link in mk_Links)
			{
				if (lk_Link.ID != eventArgument)
					continue;

				if (!lk_Link.Enabled)
					break;

				Click(lk_Link, EventArgs.Empty);
				break;
			}
		}
		
		//-----------------------------------------------------------------------
	}
}
