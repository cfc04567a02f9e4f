/*
 * A server-side HTML form that posts to a settable Action URL. Its attribute rendering writes id
 * and name from ClientID and then the Attributes collection, in place of HtmlForm's own attribute
 * output.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:RedirectForm Action='Action' runat=server></{0}:RedirectForm>")]
	[ParseChildren(false)]
	public class RedirectForm : HtmlForm
	{
		public RedirectForm()
		{
			Attributes["method"] = "post";
		}
	
		public string Action
		{
			get { return Attributes["action"]; }
			set { Attributes["action"] = value; }
		}

		protected override void RenderAttributes(HtmlTextWriter ak_Writer)
		{
			ak_Writer.WriteAttribute("id", ClientID);
			ak_Writer.WriteAttribute("name", ClientID);
			Attributes.Render(ak_Writer);
		}
	}
}
