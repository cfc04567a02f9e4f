/*
 * Adds channel queries to the coin queries. Each channel query takes both an Index and a DevID, so
 * one object can answer for more than one device. The four coin methods are repeated first, in
 * their earlier order, because the runtime builds the vtable only from this interface's own
 * declarations.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ccTalkLib
{
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
  [Guid("907452E1-E985-415A-87CD-A6FE5185C93B")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface ICCTalkDevice2 : ICCTalkDevice
  {
    [DispId(1)]
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetCoinHtmlString([In] int Index);

    [DispId(2)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsImageTagAvailable([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    bool IsCoinEnabled([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    [DispId(4)]
    string GetCoinDescription([In] int Index);

    /// <summary>
    /// The channel methods begin at slot five, after the coin methods. A new member has to be
    /// appended after GetChannelDescription.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetChannelHtmlString([In] int Index, [In] int DevID);

    [DispId(6)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsChannelImageTagAvailable([In] int Index, [In] int DevID);

    [DispId(7)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsChannelEnabled([In] int Index, [In] int DevID);

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(8)]
    string GetChannelDescription([In] int Index, [In] int DevID);
  }
}
