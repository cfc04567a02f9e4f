/*
 * Declares the COM interop surface of a native list-update and filtering component.
 * ListUpdateClass, the one class declared, implements IListUpdate and names the dispatch-only
 * _IListUpdateEvents as its event source. A caller creates ListUpdateClass, calls Start with a
 * file name and an optional remote address, can read IsRunning, and calls Stop with a timeout. Its
 * sinks can receive OnFileDownload, OnFileProgress, OnStatus and OnFinish. ISiteCoach2 and
 * _ISiteCoachEvents describe a filter whose state can be read and set, and which reports state
 * changes and blocked URLs. Strings cross the boundary as BSTRs.
 */
namespace SITECOACHDLLLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// structure describing an instance of ListUpdateClass
    /// </summary>
    /// <remarks>Do not use this structure directly with the API. Instead, use the <see cref="ListUpdateClass" />class.</remarks>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("BBE7CE77-8CA0-4F79-B1CA-8F3D05B3019E")]
    public interface IListUpdate {
        
        /// <summary>
        /// remoteUrl is optional, and a C# caller that omits it sends an empty string. DispId 100
        /// must match ListUpdateClass.Start, because late-bound callers find the method by that id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        void Start([In, MarshalAs(UnmanagedType.BStr)] string filename, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string remoteUrl);
        
        /// <summary>
        /// A C# caller that omits waitTimeoutMs sends 10000, which is ten seconds if the value is
        /// read as milliseconds, as its name says.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(101)]
        void Stop([In, DefaultParameterValue(10000)] int waitTimeoutMs);
        
        /// <summary>
        /// Read-only. The property and its getter share DispId 150 so that dispatch calls and
        /// vtable calls reach the same member.
        /// </summary>
        [DispId(150)]
        bool IsRunning {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(150)]
            get;
        }
    }
    
    /// <summary>
    /// Structure describing a SiteCoach2 object
    /// </summary>
    [ComImport()]
    [Guid("0E0F7ECA-B234-4A5D-8E56-35F30903B7DF")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ISiteCoach2 {
        
        [DispId(100)]
        bool ClearCacheOnStartup {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(100)]
            get;
        }
        
        /// <summary>
        /// Unlike ClearCacheOnStartup, this property can be set as well as read. Get and set share
        /// DispId 150, the usual pairing of a COM property get and put.
        /// </summary>
        [DispId(150)]
        bool FilterState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(150)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(150)]
            [param: In()]
            set;
        }
    }
    
    /// <summary>
    /// ListUpdate COM Object
    /// </summary>
    /// <remarks>Please use this class for programming against the API in .NET languages.
    /// Do not program against interfaces because the interfaces may change with newer versions.</remarks>
    [ComImport()]
    [Guid("3F80453B-71B8-4104-8C28-43714C82FE9B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("SITECOACHDLLLib._IListUpdateEvents\0")]
    public class ListUpdateClass : IListUpdate {
        /// <summary>
        /// The extern members have no body. The runtime forwards each call to the wrapped COM
        /// object, so their DispIds and marshaling must stay identical to those on IListUpdate.
        /// </summary>
        [DispId(150)]
        public extern bool IsRunning {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(150)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(100)]
        public extern void Start([In, MarshalAs(UnmanagedType.BStr)] string filename, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string remoteUrl);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(101)]
        public extern void Stop([In, DefaultParameterValue(10000)] int waitTimeoutMs);
    }
    
    /// <summary>
    /// Interface to events of <see cref="ListUpdateClass"/>
    /// </summary>
    /// <remarks>Do not use directly.</remarks>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("B2006792-3DBE-4DAE-A1EA-746FF8F18C48")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IListUpdateEvents {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10001)]
        void OnFileDownload([MarshalAs(UnmanagedType.BStr)] string fileName);

        /// <summary>
        /// Six unsigned counters give added, changed and deleted totals, first for domains and then
        /// for keywords. Because they are uint, a sink never sees negative values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10002)]
        void OnFileProgress(
                            uint addedDomains, 
                            uint changedDomains, 
                            uint deletedDomains, 
                            uint addedKeywords, 
                            uint changedKeywords, 
                            uint deletedKeywords);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10003)]
        void OnStatus(int statusCode);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10004)]
        void OnFinish(bool success);
    }
    
    /// <summary>
    /// Interface to SiteCoach COM events
    /// </summary>
    /// <remarks>Do not use directly.</remarks>
    [ComImport()]
    [Guid("092E1068-457C-4A92-BA79-358E651BF56E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ISiteCoachEvents {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10001)]
        void OnFilterStateChanged([In] bool state);
        
        /// <summary>
        /// blockInfo arrives as a late-bound IDispatch object, so a handler sees only object and
        /// must reach its members through dispatch or dynamic.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10002)]
        void OnBlockURL([In, MarshalAs(UnmanagedType.IDispatch)] object blockInfo);
    }
}
