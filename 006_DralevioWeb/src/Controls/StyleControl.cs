/*
 * Renders its children as a style element with type text/css, inside the same comment-protected
 * CDATA markers.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ToolboxData("<{0}:StyleControl runat=server></{0}:StyleControl>"),
    ParseChildren(false)]
    public class StyleControl : CDATAControl
    {
        public StyleControl()
            : base("style", "css")
        {
        }

    }
}
