/*
 * Wraps a COM object that gathers the sender, recipients, reply address and attachments of one
 * message through separate calls, then hands them over with Send. The runtime forwards every
 * method to COM, and events come back through _IEmailJobEvents.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("12A229F7-E947-4EE5-B100-C0CC217D3ADD")]
    [ComSourceInterfaces("GarmeVanRuntimeLib._IEmailJobEvents\0\0")]
    [ComImport]
    public class EmailJobClass : IEmailJob, EmailJob, _IEmailJobEvents_Event
    {
        /// <summary>
        /// The address goes as a BSTR, while av_DisplayName is marshalled as a VARIANT and may be
        /// omitted.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void SetSender([In][MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional][In][MarshalAs(UnmanagedType.Struct)] object av_DisplayName);

        /// <summary>
        /// Each recipient kind has its own method, with the same parameter shape as SetSender.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual void AddRecipient([In][MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional][In][MarshalAs(UnmanagedType.Struct)] object av_DisplayName);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(3)]
        public extern virtual void AddCCRecipient([In][MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional][In][MarshalAs(UnmanagedType.Struct)] object av_DisplayName);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(4)]
        public extern virtual void AddBCCRecipient([In][MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional][In][MarshalAs(UnmanagedType.Struct)] object av_DisplayName);

        /// <summary>
        /// Takes only a file path, passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        public extern virtual void AddAttachment([In][MarshalAs(UnmanagedType.BStr)] string abs_FilePath);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(6)]
        public extern virtual void SetReplyTo([In][MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [In][Optional][MarshalAs(UnmanagedType.Struct)] object av_DisplayName);

        /// <summary>
        /// Send has DispId 50, apart from the setters. ab_Sync defaults to false and
        /// ab_RequestConnection to true, so a plain call passes only al_Timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(50)]
        public extern virtual void Send([In] int al_Timeout, [In] bool ab_Sync = false, [In] bool ab_RequestConnection = true);
    }
}
