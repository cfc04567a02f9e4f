/*
 * Declares the COM interface through which managed code drives a native HTML dialog object:
 * configuring it through properties, attaching an IDispatch object under a name, and showing,
 * closing, moving and resizing it. Each property accessor and method is routed by the runtime to
 * the native object rather than to managed code. Strings cross the boundary as BSTRs. Every member
 * carries a DispId so that late-bound callers can reach the same members by number.
 */
namespace SKSharedObjectsLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface ID requested when a COM object is cast to this interface, so
    /// changing it stops that cast from binding. Because the interface is ComImport, member
    /// declaration order fixes the vtable slots, and reordering or inserting members shifts every
    /// later call onto the wrong native entry.
    /// </summary>
    [ComImport, TypeLibType((short) 4160), Guid("99A16F05-E552-4DF3-BDA1-339FF3B44687")]
    public interface ISKHtmlDialog3 : ISKHtmlDialog2
    {
        /// <summary>
        /// On get, the returned BSTR is converted into a managed string; on set, the managed string
        /// is converted into a BSTR for the native side.
        /// </summary>
        [DispId(1)]
        string URL { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(2)]
        bool ScrollBars { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [param: In] set; }

        [DispId(3)]
        bool Border { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [param: In] set; }

        [DispId(4)]
        bool Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [param: In] set; }

        [DispId(5)]
        bool Sysmenu { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] [param: In] set; }

        [DispId(6)]
        int Width { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [param: In] set; }

        [DispId(7)]
        int Height { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [param: In] set; }

        [DispId(8)]
        string Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(9)]
        int Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] [param: In] set; }

        /// <summary>
        /// The interface exposes no setter, so the ID can only be read from the object.
        /// </summary>
        [DispId(10)]
        int DialogID { [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] get; }

        [DispId(11)]
        bool PreventInput { [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] [param: In] set; }

        [DispId(12)]
        bool CloseOnInput { [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] [param: In] set; }

        [DispId(13)]
        bool Closable { [MethodImpl(MethodImplOptions.InternalCall), DispId(13)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(13)] [param: In] set; }

        [DispId(14)]
        bool TopMostWindow { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [param: In] set; }

        /// <summary>
        /// Method DispIds run from 50 through 0x3D (61); 0x33 is 51, so LoadDefaultSettings and the
        /// calls after it take consecutive numbers, kept apart from the property IDs below 50.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(50)]
        void LoadDefaultSettings([In, MarshalAs(UnmanagedType.BStr)] string Val);
        /// <summary>
        /// The second argument is marshalled as an IDispatch pointer, so the object passed must be
        /// reachable from COM through IDispatch; the first argument is sent as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x33)]
        void AttachDispatch([In, MarshalAs(UnmanagedType.BStr)] string abs_Name, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_Dispatch_);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x34)]
        void ShowDialog();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x35)]
        void CloseDialog();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x36)]
        void ShowModal();

        /// <summary>
        /// Icon has only a setter, so reading it from C# does not compile.
        /// </summary>
        [DispId(15)]
        string Icon { [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Handle, like DialogID, is read-only and comes back as a signed 32-bit int.
        /// </summary>
        [DispId(0x23)]
        int Handle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)] get; }

        /// <summary>
        /// Styles and ExStyles use uint, so values with the top bit set stay positive instead of
        /// wrapping to negative ints.
        /// </summary>
        [DispId(0x10)]
        uint Styles { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)] [param: In] set; }

        [DispId(0x11)]
        uint ExStyles { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)] [param: In] set; }

        [DispId(0x12)]
        int Transparency { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x12)] [param: In] set; }

        [DispId(0x13)]
        int Menu { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)] [param: In] set; }

        /// <summary>
        /// DispId 20 is written in decimal while its neighbours use hex; 20 is 0x14, so the
        /// property IDs stay continuous from 0x10 through 0x23.
        /// </summary>
        [DispId(20)]
        int Left { [MethodImpl(MethodImplOptions.InternalCall), DispId(20)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(20)] [param: In] set; }

        [DispId(0x15)]
        int Top { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)] [param: In] set; }

        [DispId(0x16)]
        int Region { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x16)] [param: In] set; }

        /// <summary>
        /// These getters only report the current window state and have no setters; Maximize,
        /// Minimize and Restore below are the calls that change that state.
        /// </summary>
        [DispId(0x17)]
        bool Minimized { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)] get; }

        [DispId(0x18)]
        bool Maximized { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x18)] get; }

        [DispId(0x19)]
        bool Foreground { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)] get; }

        [DispId(0x1a)]
        int ClientLeft { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1a)] get; }

        [DispId(0x1b)]
        int ClientTop { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)] get; }

        [DispId(0x1c)]
        int ClientWidth { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)] get; }

        [DispId(0x1d)]
        int ClientHeight { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)] get; }

        [DispId(30)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall), DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(30)] [param: In] set; }

        [DispId(0x1f)]
        bool IsWindow { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1f)] get; }

        [DispId(0x20)]
        int MinWidth { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)] [param: In] set; }

        [DispId(0x21)]
        int MinHeight { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)] [param: In] set; }

        [DispId(0x22)]
        string DragData { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x37)]
        void Maximize();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x38)]
        void Minimize();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x39)]
        void Restore();
        /// <summary>
        /// All four ints are passed by value in the order left, top, width, height, so swapping
        /// them moves or resizes the window wrongly without any marshalling error.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3a)]
        void SetPosition([In] int al_Left, [In] int al_Top, [In] int al_Width, [In] int al_Height);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3b)]
        void CenterWindow();
        /// <summary>
        /// The three arguments are unsigned 32-bit values that pass straight through to the native
        /// call with no managed checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(60)]
        void FlashWindow([In] uint adw_Flags, [In] uint adw_Count, [In] uint adw_Timeout);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3d)]
        void DrawMenuBar();
    }
}
