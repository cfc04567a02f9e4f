/*
 * Renders its children as a script element with type text/javascript, wrapped in comment-protected
 * CDATA markers by the base classes.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ParseChildren(false),
    ToolboxData("<{0}:ScriptControl runat=server></{0}:ScriptControl>")]
    public class ScriptControl : CDATAControl
    {
        public ScriptControl()
            : base("script", "javascript")
        {
        }

    }
}
