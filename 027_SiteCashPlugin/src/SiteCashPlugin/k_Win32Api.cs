/*
 * HRESULT constants and the FAILED test as used with COM, written as signed 32-bit ints so they
 * compare directly with int results.
 */
namespace SiteCashPlugin
{
    /// <summary>
    /// Define some win32 specific constants and methods.
    /// </summary>
    static class k_Win32Api
    {
        #region HRESULT return codes

        public const int S_OK = 0;
        public const int S_FALSE = 1;

        /// <summary>
        /// Standard HRESULTs with the severity bit set, hence negative; E_FAIL, for example, is
        /// 0x80004005.
        /// </summary>
        public const int E_PENDING = -2147483638;
        public const int E_FAIL = -2147467259;
        public const int E_POINTER = -2147467261;
        public const int E_UNEXPECTED = -2147418113;
        public const int E_NOINTERFACE = -2147467262;
        public const int E_INVALIDARG = -2147024809;
        public const int E_ABORT = -2147467260;
        public const int E_OUTOFMEMORY = -2147024882;
        public const int DISP_E_EXCEPTION = -2147352567;

        #endregion

        #region Macros

        /// <summary>
        /// Only the sign bit is tested, so S_FALSE (1) and S_OK both count as success.
        /// </summary>
        public static bool FAILED(int ai_Result)
        {
            return (ai_Result < 0);
        }

        #endregion
    }
}
