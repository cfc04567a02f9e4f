using System.Resources;

using System.Windows.Forms;
using ccTalkLib;
using GarmeVanRuntimeLib;

namespace cct900
{
	/// <summary>
	/// The logger log level
	/// </summary>
	public enum e_LogLevel
	{
		/// <summary>
		/// Noise is 0, and each level above it adds 10, up to FatalError at 50.
		/// </summary>
		Noise,
		Debug = 10,
		Info = 20,
		Warning = 30,
		Error = 40,
		FatalError = 50
	}
}
