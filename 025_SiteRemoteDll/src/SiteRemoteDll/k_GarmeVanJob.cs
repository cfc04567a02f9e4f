using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using GarmeVanRuntimeLib;

namespace SiteRemoteDll
{
	/// <summary>
	/// Calls one of the kiosk's own commands (GarmeVan.Restart, .Quit, .Reset, .Logout,
	/// .RebootWindows, ...: the methods of IGarmeVan2 without arguments); GarmeVan.Shutdown closes
	/// the kiosk (Quit).
	/// </summary>
	class k_GarmeVanJob : k_ClientJobBase
	{
		public k_GarmeVanJob(string as_Method)
			: base(as_Method)
		{
		}

		public override void Execute(Dictionary<string, string> ak_Arguments, IGarmeVan ak_GarmeVan)
		{
			// Shutdown has no method of its own and runs Quit.
			string ls_Method = ms_Name == "Shutdown" ? "Quit" : ms_Name;
			MethodInfo lk_Method = null;
			foreach (Type lk_Interface in new[] { typeof(IGarmeVan2), typeof(IGarmeVan) })
			{
				// IGarmeVan2 is searched first, and only methods without parameters count; the
				// first one found is kept.
				lk_Method = lk_Method ?? lk_Interface.GetMethod(ls_Method, Type.EmptyTypes);
			}

			if (ak_GarmeVan == null)
			{
				SetResult(e_Errors.eNoGarmeVan);
			}
			else if (lk_Method == null || lk_Method.ReturnType != typeof(void))
			{
				SetResult(e_Errors.eInvalidCommand);
			}
			else
			{
				try
				{
					lk_Method.Invoke(ak_GarmeVan, null);
				}
				catch (TargetInvocationException e)
				{
					var lk_Com = e.InnerException as ExternalException;
					// COM failures keep their HRESULT; other failures report E_FAIL.
					SetResult(e_Errors.eCommandFailed, lk_Com != null ? lk_Com.ErrorCode : unchecked((int)0x80004005L), e.InnerException.Message);
				}
			}

			// The callback is called in every case, including after an error.
			if (mk_JobCompleteCallback != null)
				mk_JobCompleteCallback.OnJobComplete(this);
		}
	}
}
