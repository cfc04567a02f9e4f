using System.Drawing;
using System.Windows.Forms;

namespace Dralevio.Longinus.ConfigEditor
{
	/// <summary>
	/// Shown instead of the editor to a user without administrator rights.
	/// </summary>
	public class Loginbox : Form
	{
		public Loginbox()
		{
			Text = "Log on";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(360, 110);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(270, 75) };
			Controls.Add(new Label { Text = "The configuration editor needs administrator rights. Please log on as an administrator and start it again.", Location = new Point(12, 12), Size = new Size(336, 50) });
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
