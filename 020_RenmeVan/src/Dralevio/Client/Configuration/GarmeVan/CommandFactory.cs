/*
 * Declares three static string-to-int dictionaries; none is initialized here, so each stays null
 * until assigned.
 */
using System.Collections.Generic;

namespace Dralevio.Client.Configuration.GarmeVan
{
	internal class CommandFactory
	{
		#region Fields
		internal static Dictionary<string, int> Messages;

		internal static Dictionary<string, int> Loads;

		internal static Dictionary<string, int> Unloads;
		#endregion
	}
}
