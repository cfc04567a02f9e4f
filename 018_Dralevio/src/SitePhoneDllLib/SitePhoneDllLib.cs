/*
 * Declares three dual COM interfaces bound by GUID. Two are read-only descriptions: one of a
 * service, with a name and a phone number, and one of a country, with numeric ids, a code, a name
 * and a selectable flag. The third is a read-write record of a pending pull, holding its service,
 * price, title and timeout. Strings cross as BSTRs and the price crosses as CURRENCY. Because no
 * InterfaceType attribute is given, the vtable slots follow declaration order, so members must not
 * be reordered.
 */
namespace SitePhoneDllLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("3E816FDB-A210-474B-9F2B-567D9A98E2AA"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IServiceInfo
    {
        [DispId(1)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [DispId(2)]
        string PhoneNumber { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
    }

    [Guid("33D2125A-B35D-4357-B417-31802FF5A389"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICountryInfo
    {
        [DispId(1)]
        int Id { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        /// <summary>
        /// This is an unsigned 32-bit value (VT_UI4). Values above int.MaxValue, such as
        /// 3000000000, do not fit an int without an unchecked cast.
        /// </summary>
        [DispId(2)]
        uint NameStringID { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        [DispId(3)]
        string Code { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }
        [DispId(4)]
        bool IsSelectable { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }
        [DispId(5)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
    }

    [Guid("E181075C-5B37-4EB1-A87C-307B8146E990"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICurrentPull
    {
        /// <summary>
        /// Each id/text pair (ServiceNameId and ServiceName, PriceNeededTitleId and
        /// PriceNeededTitle) consists of separately settable properties. Nothing on this side keeps
        /// the two members of a pair in step.
        /// </summary>
        [DispId(1)]
        int ServiceNameId { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] set; }
        [DispId(2)]
        string ServiceName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [param: MarshalAs(UnmanagedType.BStr)] [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] set; }
        /// <summary>
        /// CURRENCY scales by 10,000, so a price of 2.5 crosses as 25000, and digits beyond the
        /// fourth decimal place do not survive.
        /// </summary>
        [DispId(3)]
        decimal PriceNeeded { [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [param: In, MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] set; }
        [DispId(4)]
        int PriceNeededTitleId { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] set; }
        [DispId(5)]
        string PriceNeededTitle { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] set; }
        /// <summary>
        /// This is a plain 32-bit int, and its unit is not fixed by this declaration.
        /// </summary>
        [DispId(6)]
        int Timeout { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] set; }
    }
}
