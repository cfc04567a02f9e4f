/*
 * Declares the OLE property page interface and its page info structure for COM interop.
 */
namespace SiteRemoteDll.Interop
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// The interface is IUnknown-based, so methods are bound by vtable position and must stay in
    /// this order.
    /// </summary>
    [Guid("B196B28D-BAB4-101A-B69C-00AA00341D07"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IPropertyPage
    {
        void SetPageSite(IPropertyPageSite pPageSite);
        void Activate(IntPtr hWndParent, [In] ref k_User32.RECT pRect, bool bModal);
        void Deactivate();
        void GetPageInfo(ref PROPPAGEINFO pPageInfo);
        void SetObjects(uint cObjects, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0)] object[] ppunk);
        void Show(uint nCmdShow);
        void Move([In] ref k_User32.RECT pRect);
        /// <summary>
        /// PreserveSig returns the raw HRESULT, so S_FALSE (1) can be told apart from S_OK (0)
        /// without an exception being thrown; TranslateAccelerator works the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IsPageDirty();
        void Apply();
        void Help([In, MarshalAs(UnmanagedType.LPWStr)] string pszHelpDir);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int TranslateAccelerator(ref k_User32.MSG pMsg);
    }

    /// <summary>
    /// The string fields are IntPtr so the marshaler neither converts nor frees them, and cb holds
    /// the size of the structure in bytes.
    /// </summary>
    public struct PROPPAGEINFO
    {
        public uint cb;
        public IntPtr pszTitle;
        public k_User32.SIZE size;
        public IntPtr pszDocString;
        public IntPtr pszHelpFile;
        public uint dwHelpContext;
    }
}
