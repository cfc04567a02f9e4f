/*
 * Adds a read-write PauseDevice flag to the coin and channel queries. All eight earlier methods
 * are declared again, in the same order, so the slots match ICCTalkDevice2. PauseDevice then
 * follows them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ccTalkLib
{
  [ComImport]
  [Guid("EAB11DF8-5AE7-44C6-9A98-D56CAEA655D6")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
  public interface ICCTalkDevice3 : ICCTalkDevice2, ICCTalkDevice
  {
    [DispId(1)]
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetCoinHtmlString([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    bool IsImageTagAvailable([In] int Index);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    bool IsCoinEnabled([In] int Index);

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(4)]
    string GetCoinDescription([In] int Index);

    [return: MarshalAs(UnmanagedType.BStr)]
    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetChannelHtmlString([In] int Index, [In] int DevID);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(6)]
    bool IsChannelImageTagAvailable([In] int Index, [In] int DevID);

    [DispId(7)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsChannelEnabled([In] int Index, [In] int DevID);

    [DispId(8)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetChannelDescription([In] int Index, [In] int DevID);

    /// <summary>
    /// PauseDevice's DispId lies outside the 1–8 run of the methods. As a property it fills two
    /// vtable slots, the getter and then the setter, after GetChannelDescription.
    /// </summary>
    [DispId(1610874880)]
    bool PauseDevice { [DispId(1610874880), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(1610874880), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }
  }
}
