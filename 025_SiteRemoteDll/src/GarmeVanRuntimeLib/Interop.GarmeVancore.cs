/*
 * Declares COM interop views of a runtime's automation interfaces for use from managed code. The
 * two screen saver event interfaces and the logfile event interface are IDispatch-only source
 * interfaces. The COM object fires them by DispId, so each DispId must match the type library,
 * while the method names do not have to. _ILogfile2Events_Event ties the logfile events to an
 * event provider type, so managed code can subscribe with the OnMessage delegate instead of
 * implementing the sink. IStartSettings3 is a dual interface for reading, changing and persisting
 * start settings.
 */
namespace GarmeVanRuntimeLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// 4112 is 0x1010, which combines the FDispatchable and FHidden type library flags; the other
    /// event interfaces here use the same value. This interface holds a single event at DispId
    /// 0x2712, the number right after the begin and end events.
    /// </summary>
    [ComImport, Guid("193DF5F6-5F23-4B7E-A361-7D3AF334F280"), TypeLibType(((short) 4112)), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IScreenSaverEvents2
    {
        [DispId(0x2712), MethodImpl(MethodImplOptions.InternalCall)]
        void OnScreenSaverActivator([In] bool avb_Activate, [In, MarshalAs(UnmanagedType.BStr)] string abs_Clsid);
    }

    [ComImport, Guid("4D53F868-4107-4BE5-8429-372DDF3A4AAF"), TypeLibType(((short) 4112)), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IScreenSaverEvents
    {
        /// <summary>
        /// DispIds 0x2710 and 0x2711 (10000 and 10001) are how the source tells begin and end apart
        /// when it invokes the sink through IDispatch.
        /// </summary>
        [DispId(0x2710), MethodImpl(MethodImplOptions.InternalCall)]
        void OnScreenSaverBegin();
        [DispId(0x2711), MethodImpl(MethodImplOptions.InternalCall)]
        void OnScreenSaverEnd();
    }

    /// <summary>
    /// These delegates match the two parameterless events of _IScreenSaverEvents, so a begin or end
    /// handler takes no arguments.
    /// </summary>
    public delegate void _IScreenSaverEvents_OnScreenSaverBegin();

    public delegate void _IScreenSaverEvents_OnScreenSaverEnd();

    [ComImport, TypeLibType(((short) 4112)), Guid("E50D3548-20B2-4D4F-B214-9355AA3B2DD5"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ILogfile2Events
    {
        /// <summary>
        /// ak_Parameters_ travels as a by-reference VARIANT (UnmanagedType.Struct), and the caller
        /// may leave it out.
        /// </summary>
        [DispId(0x2710), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnMessage([In] int al_SequenceNo, [In] DateTime ad_LocalTime, [In] short aw_UtcOffset, [In] short aw_Type, [In] short aw_Level, [In, MarshalAs(UnmanagedType.BStr)] string abs_Facility, [In, MarshalAs(UnmanagedType.BStr)] string abs_Text, [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] ref object ak_Parameters_);
    }

    /// <summary>
    /// TypeLibType 16 is FHidden alone, and ComVisible(false) keeps this managed-only event view
    /// out of COM. ComEventInterface names the source interface and the provider that connects
    /// OnMessage subscriptions to the COM object's connection point.
    /// </summary>
    [ComVisible(false), ComEventInterface(typeof(_ILogfile2Events), typeof(_ILogfile2Events_EventProvider)), TypeLibType(((short) 16))]
    public interface _ILogfile2Events_Event
    {
        event _ILogfile2Events_OnMessageEventHandler OnMessage;
    }

    /// <summary>
    /// The parameter list and marshaling must stay the same as _ILogfile2Events.OnMessage, because
    /// events arriving on that interface are handed to handlers of this type.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ILogfile2Events_OnMessageEventHandler([In] int al_SequenceNo, [In] DateTime ad_LocalTime, [In] short aw_UtcOffset, [In] short aw_Type, [In] short aw_Level, [In, MarshalAs(UnmanagedType.BStr)] string abs_Facility, [In, MarshalAs(UnmanagedType.BStr)] string abs_Text, [In, Optional, MarshalAs(UnmanagedType.Struct), DefaultParameterValue("")] ref object ak_Parameters_);

    /// <summary>
    /// 0x1040 combines FDispatchable and FDual, so the members can be reached both through the
    /// vtable and by DispId.
    /// </summary>
    [Guid("030BB1CA-F2A4-4593-80F4-5025190C5F01"), TypeLibType(0x1040), ComImport]
    public interface IStartSettings3 : IStartSettings2, IStartSettings
    {
        [DispId(1)]
        bool ForceStartSettings { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [DispId(2)]
        bool AutoLogon { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        [DispId(3)]
        string AutoLogonUser { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In, MarshalAs(UnmanagedType.BStr)] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(4)]
        string AutoLogonPassword { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [param: In, MarshalAs(UnmanagedType.BStr)] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(5)]
        int RunMode { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
        [DispId(6)]
        bool KeyBlockingOnStartup { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; }
        [DispId(7)]
        bool ResetStartSettings { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }
        /// <summary>
        /// When C# code calls StartExplorer() with no argument it passes level 3, because the
        /// default is stored in metadata and applied at the call site.
        /// </summary>
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall)]
        void StartExplorer([In] int ai_Level = 3);
        [DispId(8)]
        string ConfigPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [param: In, MarshalAs(UnmanagedType.BStr)] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(9)]
        string AutoLogonDomain { [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] [param: In, MarshalAs(UnmanagedType.BStr)] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(10)]
        bool ShowCustomSettings { [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] [param: In] set; [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] get; }
        /// <summary>
        /// This property has no setter, so code that assigns to it does not compile.
        /// </summary>
        [DispId(11)]
        bool IsMultipleInstanceAllowed { [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] get; }
        [DispId(12)]
        bool AutoStartForUserOnly { [DispId(12), MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; [DispId(12), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The data operations take DispIds 0x33 to 0x36 (51 to 54), following StartExplorer at 50.
        /// </summary>
        [DispId(0x33), MethodImpl(MethodImplOptions.InternalCall)]
        void LoadData();
        [DispId(0x34), MethodImpl(MethodImplOptions.InternalCall)]
        void ValidateData();
        [DispId(0x35), MethodImpl(MethodImplOptions.InternalCall)]
        void SaveData();
        [DispId(0x36), MethodImpl(MethodImplOptions.InternalCall)]
        void ResetData();
    }
}
