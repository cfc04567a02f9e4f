/*
 * Declares the site interface a property page uses to report status changes and query its
 * container, keeping the standard GUID and IUnknown vtable layout.
 */
namespace SiteRemoteDll.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [Guid("B196B28C-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPageSite
    {
        void OnStatusChange(uint dwFlags);
        void GetLocaleID(out uint pLocaleID);
        void GetPageContainer([MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int TranslateAccelerator(ref k_User32.MSG pMsg);
    }
}
