/*
 * Looks up bitmaps, icons and strings by id. Bitmaps and icons come from the project resource
 * manager and are cast with "as", so a missing id or an object of another type yields null.
 * Strings are tried first in a shared NonSatteliteResourceManager built once when the type
 * initializes, then in a new ComponentResourceManager, and finally fall back to a message naming
 * the id.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace cct900
{
	/// <summary>
	/// Summary description for k_ResourceManager.
	/// </summary>
	internal class k_ResourceManager
	{
		static NonSatteliteResourceManager mk_Resources = InitNonSatteliteResourceManager();

		private static NonSatteliteResourceManager InitNonSatteliteResourceManager()
		{
			NonSatteliteResourceManager lk_Resources;

			lk_Resources = new NonSatteliteResourceManager(typeof(cct900.Resources.Strings));
			lk_Resources.ApplyResources(new cct900.Resources.Strings(), "$this");

			return lk_Resources;
		}

		public static Bitmap RetriveBitmap(
			string as_Id
		)
		{
			return cct900.Properties.Resources.ResourceManager.GetObject(as_Id) as Bitmap;
		}

		public static Icon RetriveIcon(
			string as_Id
		)
		{
			return cct900.Properties.Resources.ResourceManager.GetObject(as_Id) as Icon;
		}

		public static String RetriveString(
			string as_Id
		)
		{
			String ls_Result;

			try
			{
				ls_Result = mk_Resources.GetString(as_Id);
				if (ls_Result != null)
					return ls_Result;
			}
			catch
			{}

			try
			{
				System.ComponentModel.ComponentResourceManager lk_SPResources;
				lk_SPResources = new System.ComponentModel.ComponentResourceManager(typeof(cct900.Resources.Strings));
				ls_Result = lk_SPResources.GetString(as_Id);
				if (ls_Result != null)
					return ls_Result;
			}
			catch
			{}

			// Reached when both lookups returned null or threw, so callers always get a non-null
			// string; for id "Ok" this returns "String Id {Ok} missing.".
			return "String Id {" + as_Id + "} missing.";
		}

	}

}
