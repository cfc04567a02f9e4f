/*
 * Declares a dual COM interface, callable through its vtable or through IDispatch. It offers
 * password checks, log display calls, window-management blocking and a read-only EnablePassword
 * flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("18A56CED-D024-4C0D-94C1-F8E48E005CFD")]
    [ComImport]
    public interface IAdminFunctions
    {
        /// <summary>
        /// The password goes as a BSTR, and the bool result is the answer returned by the COM
        /// object.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool CheckEscapePassword([In][MarshalAs(UnmanagedType.BStr)] string abs_Password);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool CheckRestrictedPassword([In][MarshalAs(UnmanagedType.BStr)] string abs_Password);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ShowCurrentLog([In] bool ab_Debug);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ShowWindowsLog();

        /// <summary>
        /// Its counterpart is UnblockWindowManagement, under DispId 6.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void BlockWindowManagement();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(6)]
        void UnblockWindowManagement();

        /// <summary>
        /// Read-only property; both the property and its getter carry DispId 10.
        /// </summary>
        [DispId(10)]
        bool EnablePassword { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(10)] get; }
    }
}
