/*
 * Adds GetCategory to the ICCTalkDevice3 members. All three earlier interfaces are listed as
 * bases, so an object of this type can be passed wherever an older version is expected. Every
 * inherited member is declared again in its old order, because each COM interface's slots come
 * only from its own declarations.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ccTalkLib
{
  [Guid("07C47ADA-50FD-458E-885E-599E485CD1B7")]
  [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComImport]
  public interface ICCTalkDevice4 : ICCTalkDevice3, ICCTalkDevice2, ICCTalkDevice
  {
    [DispId(1)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCoinHtmlString([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    bool IsImageTagAvailable([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    bool IsCoinEnabled([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    [DispId(4)]
    string GetCoinDescription([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(5)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetChannelHtmlString([In] int Index, [In] int DevID);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(6)]
    bool IsChannelImageTagAvailable([In] int Index, [In] int DevID);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(7)]
    bool IsChannelEnabled([In] int Index, [In] int DevID);

    [return: MarshalAs(UnmanagedType.BStr)]
    [DispId(8)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetChannelDescription([In] int Index, [In] int DevID);

    [DispId(1610874880)]
    bool PauseDevice { [DispId(1610874880), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(1610874880), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

    /// <summary>
    /// GetCategory follows the PauseDevice accessors in slot order, even though its DispId of 9
    /// continues the method numbering. It takes a device id and returns an int.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(9)]
    int GetCategory([In] int ai_DevID);
  }
}
