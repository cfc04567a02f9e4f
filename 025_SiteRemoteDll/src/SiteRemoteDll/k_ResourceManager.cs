using System;
using System.Drawing;
using System.Windows.Forms;

namespace SiteRemoteDll
{
	/// <summary>
	/// The plug-in's strings and pictures (Properties/Resources.resx); a missing string is named
	/// in its place.
	/// </summary>
	internal static class k_ResourceManager
	{
		public static Bitmap RetriveBitmap(string as_Id)
		{
			return Properties.Resources.ResourceManager.GetObject(as_Id) as Bitmap;
		}

		public static Icon RetriveIcon(string as_Id)
		{
			return Properties.Resources.ResourceManager.GetObject(as_Id) as Icon;
		}

		public static string RetriveString(string as_Id)
		{
			return Properties.Resources.ResourceManager.GetString(as_Id) ?? "String Id {" + as_Id + "} missing.";
		}
	}

	/// <summary>
	/// Applies the translations of a form that the plug-in keeps as ResX text in its own
	/// resources ("&lt;form type&gt;_&lt;culture&gt;", no satellite assemblies) to the form and
	/// the controls in it; without one for the culture it changes nothing.
	/// </summary>
	class NonSatteliteResourceManager : System.ComponentModel.ComponentResourceManager
	{
		public NonSatteliteResourceManager(Type t) : base(t)
		{
		}

		public void ApplyResoursesRecursive(Control ak_Control)
		{
			ApplyResources(ak_Control, ak_Control.Name);
			foreach (Control lk_Child in ak_Control.Controls)
			{
				ApplyResoursesRecursive(lk_Child);
			}
		}

		protected override System.Resources.ResourceSet InternalGetResourceSet(System.Globalization.CultureInfo culture, bool createIfNotExists, bool tryParents)
		{
			string ls_Data = Properties.Resources.ResourceManager.GetString(BaseName + "_" + culture.Name);
			return ls_Data == null ? null : new System.Resources.ResourceSet(new System.Resources.ResXResourceReader(new System.IO.StringReader(ls_Data)));
		}
	}
}

namespace SiteRemoteDll.Properties
{
	/// <summary>The plug-in's resources; the pictures are blank placeholders.</summary>
	internal static class Resources
	{
		public static readonly System.Resources.ResourceManager ResourceManager = new System.Resources.ResourceManager("SiteRemoteDll.Properties.Resources", typeof(Resources).Assembly);

		public static Bitmap sign_up { get { return new Bitmap(16, 16); } }
		public static Bitmap register { get { return new Bitmap(16, 16); } }
		public static Bitmap led_red { get { return new Bitmap(16, 16); } }
		public static Bitmap unregister { get { return new Bitmap(16, 16); } }
		public static Bitmap check_green { get { return new Bitmap(16, 16); } }
	}
}
