/*
 * Declares the COM contracts this library is reached through: a dual, imported site interface
 * extending two earlier versions, a watchdog interface, a dispatch-only event sink and the event
 * codes it reports. None of these members has a body here, so every call goes to whatever COM
 * object implements the interface, and the attributes on each parameter decide how its arguments
 * are marshaled. Native and script callers bind to the declared DispIds, so these numbers are part
 * of the binary contract.
 */
namespace SiteRemoteDllLib {
    /// <summary>
    /// These flags mark the interface as dual and non-extensible: callers can use it early-bound
    /// through its vtable or late-bound through IDispatch, and cannot add members at run time.
    /// ComImport tells the runtime to expect no managed implementation of it.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible))]
    [System.Runtime.InteropServices.Guid("DB771C49-BF5D-41BF-A682-8375FE0023BE")]
    [System.Runtime.InteropServices.ComImport()]
    public interface ISiteRemote3 : ISiteRemote2, ISiteRemote {
        /// <summary>
        /// Late-bound callers find members by these DispId values rather than by name, so
        /// renumbering a property breaks existing IDispatch or script clients even when the name
        /// stays the same. In COM interop a bool return marshals as VARIANT_BOOL by default.
        /// </summary>
        [System.Runtime.InteropServices.DispId(61)]
        bool IsRegistered {
            [System.Runtime.InteropServices.DispId(61)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The marshaler copies the returned BSTR into a managed string and then frees the native
        /// buffer, so the caller holds only the managed copy.
        /// </summary>
        [System.Runtime.InteropServices.DispId(62)]
        string UserServiceUrl {
            [System.Runtime.InteropServices.DispId(62)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(63)]
        string MachineGuid {
            [System.Runtime.InteropServices.DispId(63)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(64)]
        bool HeatmapEnabled {
            [System.Runtime.InteropServices.DispId(64)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        [System.Runtime.InteropServices.DispId(65)]
        string HeatmapScriptFile {
            [System.Runtime.InteropServices.DispId(65)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The URL is passed as a BSTR marked In, so any change the implementation makes to it is
        /// not copied back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsURLInHeatmap([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string as_Url);

        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void StartScreenshot([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string as_Url);

        /// <summary>
        /// The coordinates follow the URL as two plain 32-bit integers. The interface sets no range
        /// on them.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void NewHitPoint([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string as_Url, [System.Runtime.InteropServices.In] int ai_PosX, [System.Runtime.InteropServices.In] int ai_PosY);

        [System.Runtime.InteropServices.DispId(20)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ReadBlackboardAsString([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string as_Path);

        /// <summary>
        /// The listener is passed as a raw IUnknown pointer, so any COM-visible object can be
        /// supplied. The key name given here is what DetachBlackboardListener later takes to remove
        /// the listener.
        /// </summary>
        [System.Runtime.InteropServices.DispId(21)]
        bool AttachBlackboardListener([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string keyName, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pMethod);

        /// <summary>
        /// Only the key is passed, so a listener is removed by the same name string that was used
        /// to attach it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        void DetachBlackboardListener([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string keyName);
    }

    /// <summary>
    /// This interface has no ComImport, unlike the one above, so a managed class may implement it
    /// and expose it to COM. Its DispIds restart at 1 because each interface has its own DispId
    /// space.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("75800740-1834-4ECD-BDE1-DB80791CDB4A")]
    public interface IWatchdogProvider {
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddConfigurationFromXml([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string abs_ConfigurationName, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string abs_XmlConfiration);

        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool RemoveConfiguration([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string abs_ConfigurationName);

        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsWatchdogRunning();

        /// <summary>
        /// The name and the process id are passed together, and the bool result is whatever the
        /// implementation returns for that pair.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool PingWatchdog([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string abs_Name, [System.Runtime.InteropServices.In] int ai_ProcessId);

        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void StartWatchdog();

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void StopWatchdog();
    }

    /// <summary>
    /// Declared as a pure dispinterface, so event sources reach its member only through
    /// IDispatch::Invoke with DispId 10001. The hidden flag keeps it out of type-library browsers.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("3E1057A6-2E61-412B-94A2-A0A4E38E0F54")]
    public interface _ISessionActivityEvents {
        /// <summary>
        /// The DateTime travels as an OLE Automation DATE, which carries no time-zone information.
        /// The parameters argument is a VARIANT passed by reference, so a handler can write a value
        /// back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10001)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnActivity([System.Runtime.InteropServices.In] SiteRemoteDllLib.e_SessionActivityEvent ae_Event, [System.Runtime.InteropServices.In] System.DateTime ad_UtcTime, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((object)""), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object ak_Parameters_);
    }

    /// <summary>
    /// The numeric values are what cross the COM boundary, so existing members must keep their
    /// numbers.
    /// </summary>
    [System.Runtime.InteropServices.Guid("9929260C-CF2E-4615-95A5-CCC8915E4567")]
    public enum e_SessionActivityEvent {
        Boot = 0,
        Reboot = 1,
        Shutdown = 2,
        StandBy = 3,
        StandByResume = 4,
        Crashed = 5,
        MonitorOn = 6,
        MonitorOff = 7,
        /// <summary>
        /// The numbering jumps from 7 to 20, leaving 8 to 19 unassigned, so a new member placed in
        /// that gap takes no number that is already in use.
        /// </summary>
        AppStarted = 20,
        AppClosed = 21,
    }
}
