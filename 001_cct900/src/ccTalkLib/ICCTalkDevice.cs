/*
 * Declares an IUnknown-based COM interface that, for each coin index, returns an HTML string or a
 * description, or reports whether an image tag exists and whether the coin is enabled.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ccTalkLib
{
  [ComImport]
  [Guid("3784B60E-B1F9-4B70-A7C1-F768E153054F")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
  public interface ICCTalkDevice
  {
    /// <summary>
    /// Calls bind by vtable slot in declaration order, not by DispId. The returned BSTR arrives as
    /// a managed string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCoinHtmlString([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    bool IsImageTagAvailable([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    bool IsCoinEnabled([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(4)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCoinDescription([In] int Index);
  }
}
