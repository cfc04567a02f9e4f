/*
 * Wraps its child content in an element named by Tag, with a type attribute of the form text/Type.
 * The CDATA markers come from the base class and sit inside that element. Subclasses choose the
 * tag and type through the protected constructor.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ParseChildren(false),
    ToolboxData("<{0}:CDATAControl runat=server></{0}:CDATAControl>")]
    public class CDATAControl : CDATASection
    {
        private string ms_Type;
        private string ms_Tag;
        protected CDATAControl(string as_Tag, string as_Type)
        {
            ms_Tag = as_Tag;
            ms_Type = as_Type;
        }
        

        public string Tag
        {
            get
            {
                return ms_Tag;
            }
            set
            {
                ms_Tag = value;
            }
        }

        public string Type
        {
            get
            {
                return ms_Type;
            }
            set
            {
                ms_Type = value;
            }
        }

        protected override void Render(HtmlTextWriter output) 
        {
            if (! Visible) 
                return;
           
            // The attribute must be queued before RenderBeginTag so it lands on the opening tag.
            // Example: Tag "style" and Type "css" give <style type="text/css">.
            output.AddAttribute(HtmlTextWriterAttribute.Type, string.Format("text/{0}",Type), false);
            output.RenderBeginTag(Tag);
            base.Render(output);
            output.RenderEndTag();
        }
    }
}
