/*
 * Wraps a COM object that collects name/value parameters and optional credentials, then posts them
 * with Submit to a URL; Abort is a separate call. All four members are runtime-forwarded COM calls
 * with DispIds 50 to 53.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [Guid("352209DD-B2D0-49C3-8A49-59B6FC12AE1B")]
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    public class HTTPPostClass : IHTTPPost, HTTPPost
    {
        /// <summary>
        /// Both strings travel as BSTRs.
        /// </summary>
        [DispId(50)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void AddParameter([In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.BStr)] string Value);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(51)]
        public extern virtual void SetAuthInfo([In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.BStr)] string Password);

        /// <summary>
        /// The URL is given here, not when the parameters are added.
        /// </summary>
        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Submit([In][MarshalAs(UnmanagedType.BStr)] string bstrURL);

        [DispId(53)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void Abort();
    }
}
