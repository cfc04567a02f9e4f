/*
 * Root object given to the main form as its scripting root, so page script reaches the
 * ComputerSystem and the dialog form; a static constructor starts k_SystemEvents monitoring once,
 * before the first instance exists.
 */
using Dralevio.Common;
using Dralevio.Common.Diagnostics;
using Dralevio.Longinus.ConfigEditor.Common;
using System.Windows.Forms;
using Dralevio.Longinus.ConfigEditor.Configuration;
using Dralevio.Longinus.ConfigEditor.Web;


namespace Dralevio.Longinus.ConfigEditor
{
	public class DataRoot
	{
		public readonly ComputerSystem System;

		public DataRoot()
		{
			System = new ComputerSystem(new k_EnvironmentDescription());
		}

		public Form Dialog { get; set; }

		static DataRoot()
		{
			k_SystemEvents.StartMonitoring();
		}
	}
}
