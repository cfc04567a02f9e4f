/*
 * Declares the COM dual interface of a script object. AddDispatch pairs a name with an IDispatch
 * object, Start takes a filename and StartScriptlet takes script text. Stop, WaitForComplete,
 * IsRunning, ExecErrors and ExecResult let the caller end the run or follow it.
 */
namespace GarmeVanRuntimeLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// FNonExtensible fixes the IDispatch surface to the members listed here, so late-bound callers
    /// cannot add names at runtime.
    /// </summary>
    [ComImport, Guid("6DD29144-B8E3-4817-A124-5008A33410AB"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface ISKScript
    {
        [DispId(1)]
        object Dispatch { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }
        [DispId(2)]
        string Filename { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(50)]
        void AddDispatch([In, MarshalAs(UnmanagedType.BStr)] string abs_Name, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_Dispatch_);
        /// <summary>
        /// When the caller omits ab_Async, DefaultParameterValue supplies false. StartScriptlet
        /// likewise sends the literal string "0" when abs_Language is omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(51)]
        void Start([In, MarshalAs(UnmanagedType.BStr)] string abs_Filename, [Optional, In, DefaultParameterValue(false)] bool ab_Async);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52)]
        void Stop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(55)]
        void StartScriptlet([In, MarshalAs(UnmanagedType.BStr)] string abs_ScriptText, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("0")] string abs_Language, [In, Optional, DefaultParameterValue(false)] bool ab_Async);
        /// <summary>
        /// PreserveSig makes the returned int the raw HRESULT instead of throwing: 0 means success,
        /// and any negative value is a failure the caller must check.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(56)]
        int WaitForComplete([In] int al_Timeout);
        [DispId(60)]
        bool IsRunning { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(60)] get; }
        [DispId(61)]
        string ExecErrors { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(61)] get; }
        /// <summary>
        /// MarshalAs Error treats the value as a VT_ERROR code, delivered as a plain int without
        /// raising an exception.
        /// </summary>
        [DispId(62)]
        int ExecResult { [return: MarshalAs(UnmanagedType.Error)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(62)] get; }
    }
}
