/*
 * Imports the ISiteRemote automation interface and its extension ISiteRemote2, which adds heatmap
 * queries, screenshots and hit point reporting.
 */
namespace SiteRemoteDllLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// FDual, FNonExtensible and FDispatchable make this a dual interface with a fixed set of
    /// members that can be reached through the vtable or by DispId.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("343263BA-7C85-4713-A0A7-C08EDDC07290")]
    public interface ISiteRemote
    {
        [DispId(0x3d)]
        bool IsRegistered { [DispId(0x3d), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x3e)]
        string UserServiceUrl { [DispId(0x3e), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x3f)]
        string MachineGuid { [DispId(0x3f), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [ComImport, Guid("6E54AB83-BAD4-413F-8381-8B5722AB08D6"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ISiteRemote2 : ISiteRemote
    {
        /// <summary>
        /// The three base properties are redeclared with new, first and in the same order, because
        /// a ComImport interface's vtable is built only from its own members. Dropping or
        /// reordering them would shift IsURLInHeatmap and the members after it into the wrong
        /// slots.
        /// </summary>
        [DispId(0x3d)]
        new bool IsRegistered { [DispId(0x3d), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x3e)]
        new string UserServiceUrl { [DispId(0x3e), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x3f)]
        new string MachineGuid { [DispId(0x3f), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Method DispIds run 11, 12 and 14, while the new properties continue the property series
        /// at 0x40 and 0x41.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        bool IsURLInHeatmap([In, MarshalAs(UnmanagedType.BStr)] string as_Url);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void StartScreenshot([In, MarshalAs(UnmanagedType.BStr)] string as_Url);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void NewHitPoint([In, MarshalAs(UnmanagedType.BStr)] string as_Url, [In] int ai_PosX, [In] int ai_PosY);
        [DispId(0x40)]
        bool HeatmapEnabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x40)] get; }
        [DispId(0x41)]
        string HeatmapScriptFile { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x41)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
