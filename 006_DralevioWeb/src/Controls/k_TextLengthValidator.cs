/*
 * Validator that fails when the checked control's text is longer than the number in the
 * validator's maxlength attribute. It tests on the server in EvaluateIsValid and in the browser
 * through CheckTextLength, which reads the same attribute.
 */
using System;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:TextLengthValidator runat=server/>")]
	public class k_TextLengthValidator : CustomValidator
	{
		public k_TextLengthValidator()
		{
		}
		
		protected override bool EvaluateIsValid()
		{
			// Any ServerValidate handlers of the base validator must pass first.
			if (! base.EvaluateIsValid())
				return false;

			// A missing, unparsable or negative limit accepts any length, and so does a null
			// value.
			if (MaxLength < 0)
				return true;

			string ls_Text = GetControlValidationValue(ControlToValidate);

			return (ls_Text == null || ls_Text.Length <= MaxLength);
		}

		protected string ScriptBlock
		{
			get
			{
				return
				@"<script type=""text/javascript"">
						/* <![CDATA[ */
						function CheckTextLength(ak_Validator, ak_Args)
						{
							var ls_Max = ak_Validator.getAttribute(""maxlength""), li_Max = (ls_Max ? Number(ls_Max) : -1);
							ak_Args.IsValid = (isNaN(li_Max) || li_Max < 0 || ak_Args.Value.length <= li_Max);
						}
						/* ]]> */
					</script>";
			}
		}
		
		public int	MaxLength
		{
			get
			{
				string	ls_MaxLength	= Attributes["maxlength"];

				if (ls_MaxLength == null || ls_MaxLength.Length == 0)
					return -1;

				try	{ return int.Parse(ls_MaxLength); } catch { return -1; }
			}
			set
			{
				// Writes only when the value changes; a negative value turns the check off.
				if (MaxLength != value)
					Attributes["maxlength"]	= value.ToString();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (EnableClientScript)
			{
				ClientValidationFunction	= "CheckTextLength";

				if (Page.ClientScript.IsClientScriptBlockRegistered("TextLengthValidator") == false)
					Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "TextLengthValidator", ScriptBlock);
			}

			base.OnLoad(e);
		}
	}
}
