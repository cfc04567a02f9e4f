/*
 * Wraps a COM object that creates jobs and can be reached through both IEmail2 and IEmail.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [Guid("D6202D1A-2BDA-4079-9585-C300C2BB672E")]
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    public class EmailClass : IEmail2, Email, IEmail
    {
        /// <summary>
        /// avb_Initialized defaults to true, and the result is an IDispatch object that the caller
        /// casts.
        /// </summary>
        [DispId(50)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual object CreateJob([In] bool avb_Initialized = true);

        /// <summary>
        /// Explicit IEmail form of CreateJob, so code holding an IEmail reference also reaches the
        /// COM method; it carries no DispId of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IEmail.CreateJob([In] bool avb_Initialized = true);
    }
}
