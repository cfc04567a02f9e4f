/*
 * Declares the COM contracts a runtime host exposes for configuration access and logging.
 * IConfiguration gives late-bound access to an XML document, a path and a start page, and
 * IConfiguration2 adds path expansion and generalization. ICreateDispatchProxy hands out an
 * IDispatch object. ILogfile through ILogfile3 grow from four message calls to a typed Write
 * method, state flags, recent messages and a file name. Each extended interface repeats its base's
 * members with the same DispIds before adding new ones, so dispatch and vtable calls land on the
 * same native members.
 */
namespace GarmeVanRuntimeLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With FDual set and no InterfaceType attribute the interface is dual: the IDispatch slots
    /// come first, then these members in declaration order, and late-bound callers reach the same
    /// members by DispId.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), Guid("C352F76D-315E-4AC4-A5F9-AB4615D7FCF8")]
    public interface IConfiguration
    {
        /// <summary>
        /// XMLDocument and StartPage return IDispatch pointers as object, so callers reach their
        /// members only late-bound unless they cast to a known interface.
        /// </summary>
        [DispId(1)]
        object XMLDocument { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(2)]
        string Path { [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(3)]
        object StartPage { [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    [ComImport, Guid("53677D9E-A8FA-4AAB-9051-191B26A84F34"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IConfiguration2 : IConfiguration
    {
        /// <summary>
        /// The new redeclarations hide the IConfiguration members in C# and rebuild the base part
        /// of the vtable, so ExpandPathVariables takes the slot after StartPage.
        /// </summary>
        [DispId(1)]
        new object XMLDocument { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(2)]
        new string Path { [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(3)]
        new object StartPage { [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// Optional with DefaultParameterValue(true) means a C# caller that passes only the path
        /// sends true for ab_EnvironmentVars.
        /// </summary>
        [DispId(100), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ExpandPathVariables([In, MarshalAs(UnmanagedType.BStr)] string abs_Path, [In, Optional, DefaultParameterValue(true)] bool ab_EnvironmentVars);
        [DispId(101), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GeneralizePath([In, MarshalAs(UnmanagedType.BStr)] string abs_Path);
    }

    /// <summary>
    /// An IUnknown-only interface with a single slot; the proxy returns through an out parameter
    /// marshaled as IDispatch, so the caller gets a runtime wrapper over that pointer.
    /// </summary>
    [ComImport, Guid("1B3CFB0A-0B7F-48F5-8CCC-44E50FCA92AF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICreateDispatchProxy
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateDispatchProxy([MarshalAs(UnmanagedType.IDispatch)] out object ak_Proxy__);
    }

    /// <summary>
    /// The four calls each take one BSTR and return nothing, so a logging failure can only appear
    /// as an exception from the HRESULT.
    /// </summary>
    [ComImport, Guid("2C28D27F-1E63-4395-B362-8FC89AEE88EA"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ILogfile
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Notification([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Warning([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Error([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Email([In, MarshalAs(UnmanagedType.BStr)] string abs_Recipient);
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual), Guid("499132BE-9C11-4BFA-AFF1-7020189416C1")]
    public interface ILogfile2 : ILogfile
    {
        /// <summary>
        /// These four members repeat ILogfile's order, so Write takes the fifth slot after the
        /// IDispatch methods.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Notification([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Warning([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Error([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Email([In, MarshalAs(UnmanagedType.BStr)] string abs_Recipient);
        /// <summary>
        /// aw_Type and aw_Level are 16-bit values. ak_Parameters_ is marshaled as a VARIANT by
        /// reference and gets a string default when omitted; because it is ref, the native side can
        /// change the value the caller sees afterwards.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Write([In] short aw_Type, [In] short aw_Level, [In, MarshalAs(UnmanagedType.BStr)] string abs_Facility, [In, MarshalAs(UnmanagedType.BStr)] string abs_Text, [In, Optional, MarshalAs(UnmanagedType.Struct), DefaultParameterValue("")] ref object ak_Parameters_);

        [DispId(6)]
        bool Enabled { [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        /// <summary>
        /// Both accessors share DispId 7, where IDispatch tells them apart as property get and put,
        /// and they take two consecutive vtable slots.
        /// </summary>
        [DispId(7)]
        bool DebugWindowVisible { [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

        [DispId(8)]
        object LastMessages { [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    [ComImport, Guid("BFAC3457-0C59-4832-BEDE-DF2D63C45084"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface ILogfile3 : ILogfile2, ILogfile
    {
        /// <summary>
        /// All eight ILogfile2 members are redeclared with new and keep DispIds 1 to 8, so FileName
        /// falls in the slot after LastMessages and answers DispId 9.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void Notification([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void Warning([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void Error([In, MarshalAs(UnmanagedType.BStr)] string abs_Message);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void Email([In, MarshalAs(UnmanagedType.BStr)] string abs_Recipient);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void Write([In] short aw_Type, [In] short aw_Level, [In, MarshalAs(UnmanagedType.BStr)] string abs_Facility, [In, MarshalAs(UnmanagedType.BStr)] string abs_Text, [In, Optional, MarshalAs(UnmanagedType.Struct), DefaultParameterValue("")] ref object ak_Parameters_);

        [DispId(6)]
        new bool Enabled { [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(7)]
        new bool DebugWindowVisible { [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

        [DispId(8)]
        new object LastMessages { [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(9)]
        string FileName { [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
