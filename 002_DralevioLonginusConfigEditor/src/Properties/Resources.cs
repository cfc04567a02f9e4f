using System.Drawing;

namespace Dralevio.Longinus.ConfigEditor.Properties
{
	/// <summary>
	/// The program's resources (App.ico is a blank placeholder).
	/// </summary>
	internal static class Resources
	{
		internal static Icon App
		{
			get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("Dralevio.Longinus.ConfigEditor.Properties.App.ico")); }
		}
	}
}
