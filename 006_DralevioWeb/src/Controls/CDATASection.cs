/*
 * Renders child controls between CDATA markers wrapped in comments, so XHTML parsers skip the
 * content while script and CSS engines read the markers as comments.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ParseChildren(false),
    ToolboxData("<{0}:CDATASection runat=server></{0}:CDATASection>")]
    public class CDATASection : Control
    {
	    protected override void Render(HtmlTextWriter output) 
        {
            if (Visible) 
            {
                output.Write("/* <![CDATA[ */");
                base.Render(output);
                output.Write("/* ]]> */");
            }
        }
    }
}
