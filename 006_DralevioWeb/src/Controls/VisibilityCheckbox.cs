/*
 * Checkbox that shows or hides one other control, named by ControlToShow, both in the rendered
 * page and in the browser when clicked. During load it hooks the page's PreRender event so the
 * server sets the target's display style from Checked. In its own PreRender it registers a toggle
 * script and points its onclick at that script with the target's client ID.
 */
using System;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:VisibilityCheckbox runat=server/>")]
	public class VisibilityCheckbox : CheckBox
	{
		public VisibilityCheckbox()
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			// Handled after postback data and events have set Checked, so the initial display
			// matches the box's final state.
			Page.PreRender += new EventHandler(Page_PreRender);
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (Page.ClientScript.IsClientScriptBlockRegistered("ChkToggle") == false)
			{
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "ChkToggle",
					"<script type='text/javascript'>\r\n" +
					"/* <![CDATA[ */\r\n" +
					"function ChkToggle(as_CtrlID, ab_Checked) \r\n{ \r\n\tdocument.getElementById(as_CtrlID).style.display = (ab_Checked) ? '' : 'none'; \r\n}\r\n" +
					"/* ]]> */\r\n" +
					"</script>\r\n");
			}

			Control		lk_Control	= FindControl(ms_ControlToShow);
			if (lk_Control != null)
				Attributes["onclick"]	= string.Format("ChkToggle('{0}', this.checked)", lk_Control.ClientID);

			base.OnPreRender(e);
		}

		public string	ControlToShow
		{
			get { return ms_ControlToShow; }
			set { ms_ControlToShow = value; }
		}
		private string	ms_ControlToShow;

		private void	ChangeDisplay(CssStyleCollection ak_Style, bool ab_Display)
		{
			if (ab_Display)
				ak_Style.Remove("display");
			else
			    ak_Style.Add("display", "none");
		}

		private void Page_PreRender(object sender, EventArgs e)
		{
			Control		lk_Control	= FindControl(ms_ControlToShow);

			if (lk_Control is WebControl)
				ChangeDisplay(((WebControl) lk_Control).Style, Checked);
			else if (lk_Control is HtmlControl)
				ChangeDisplay(((HtmlControl) lk_Control).Style, Checked);
		}
	}
}
