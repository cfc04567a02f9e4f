using System;
using System.Collections.Generic;
using GarmeVanRuntimeLib;

namespace SiteRemoteDll
{
	/// <summary>
	/// Runs a script of the server in the kiosk's script host (IGarmeVan2.ScriptDispatch): the
	/// text in "Script" (language "Language"), or the file "ScriptFile". It waits for the script
	/// and stops it when the jobs thread is stopped; the result is the script's ExecResult and
	/// ExecErrors.
	/// </summary>
	class k_ScriptJob : k_ClientJobBase
	{
		ISKScript mk_Script;

		public k_ScriptJob()
			: base("Script")
		{
		}

		public override void Execute(Dictionary<string, string> ak_Arguments, IGarmeVan ak_GarmeVan)
		{
			string ls_Script, ls_File, ls_Language;
			IGarmeVan2 lk_GarmeVan = ak_GarmeVan as IGarmeVan2;
			mk_Script = lk_GarmeVan == null ? null : lk_GarmeVan.ScriptDispatch as ISKScript;
			ak_Arguments.TryGetValue("Script", out ls_Script);
			ak_Arguments.TryGetValue("ScriptFile", out ls_File);
			if (mk_Script == null)
			{
				SetResult(e_Errors.eNoGarmeVan);
			}
			else if (string.IsNullOrEmpty(ls_Script) && string.IsNullOrEmpty(ls_File))
			{
				SetResult(e_Errors.eIncompleteJobInfo);
			}
			else
			{
				try
				{
					if (string.IsNullOrEmpty(ls_Script))
						mk_Script.Start(Environment.ExpandEnvironmentVariables(ls_File), true);
					else
						mk_Script.StartScriptlet(ls_Script, ak_Arguments.TryGetValue("Language", out ls_Language) ? ls_Language : "JScript", true);

					while (mk_Script.IsRunning)
					{
						// The stopping event belongs to the jobs thread: it is set again for it.
						if (mk_Abort != null && mk_Abort.WaitOne(100))
						{
							mk_Abort.Set();
							Abort();
							SetResult(e_Errors.eScriptError, unchecked((int)0x80004004L), "Aborted");
							break;
						}
					}

					if (mk_Script.ExecResult != 0)
						SetResult(e_Errors.eScriptError, mk_Script.ExecResult, mk_Script.ExecErrors);
				}
				catch (Exception e)
				{
					SetResult(e_Errors.eScriptError, unchecked((int)0x80004005L), e.Message);
				}
			}

			if (mk_JobCompleteCallback != null)
				mk_JobCompleteCallback.OnJobComplete(this);
		}

		public override void Abort()
		{
			if (mk_Script != null && mk_Script.IsRunning)
				mk_Script.Stop();
		}
	}
}
