namespace SiteCashPlugin
{
	/// <summary>The HRESULT values the plug-in reports, as k_Win32Api defines them.</summary>
	static class HRESULT
	{
		public const int S_OK = k_Win32Api.S_OK;
		public const int E_PENDING = k_Win32Api.E_PENDING;
		public const int E_FAIL = k_Win32Api.E_FAIL;
	}

	/// <summary>The steps of a 3-D Secure payment, in order.</summary>
	enum e_3DSecureStep
	{
		e_Init,
		e_CheckPaReq,
		e_Poll,
		e_CheckPaResp
	}
}
