/*
 * Checks that a check box is ticked. On the server it finds the box with FindControl; on the
 * client it uses a script function registered once per page.
 */
using System;
using System.Drawing.Design;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ToolboxData("<{0}:CheckBoxValidator runat=server/>")]
    public class k_CheckBoxValidator : BaseValidator
    {
        protected override bool EvaluateIsValid()
        {
            // A missing control, or one that is not a CheckBox, counts as invalid.
            CheckBox lk_CheckBox = FindControl(ControlToValidate) as CheckBox;
            return lk_CheckBox != null && lk_CheckBox.Checked;
        }

        /// <summary>
        /// Returning true skips the base check on the target control, which expects a validation
        /// property that CheckBox does not declare.
        /// </summary>
        protected override bool ControlPropertiesValid()
        {
            return true;
        }

        static string ClientScript
        {
            get 
            { 
                return
@"<script type=""text/javascript"">
	/* <![CDATA[ */
		function CheckBoxIsValid()
		{
			var lk_CheckBox = document.getElementById(this.controltovalidate);
			return lk_CheckBox != null && lk_CheckBox.checked == true;
		}
	/* ]]> */
</script>
";
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (this.EnableClientScript)
            {
                // The name must match the function defined in ClientScript.
                Attributes["evaluationfunction"] = "CheckBoxIsValid";

                if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckBoxValidatorBlock"))
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "CheckBoxValidatorBlock", ClientScript);
            }

            base.OnPreRender(e);
        }
    }
}
