/*
 * Declares COM interop interfaces for cash accounting and for currency formatting.
 * IAccumulatedMoneyStorage exposes a running total, reset and e-mail dates, and per-device items
 * looked up by name, plus operations to zero, set and notify. IAccumulatedMoneyStorage2 adds a way
 * to list device names. Each IAccumulatedMoneyItem reports current cash and transaction counts
 * next to the values from the last notification. The formatter interfaces grow in steps:
 * ICurrencyFormatter3 adds ISOCode, and ICurrencyFormatter4 adds Initialize and SetLCID. Each
 * derived interface redeclares its base members in the same order with the same DispIds, because a
 * COM import interface's vtable holds only the members it declares itself.
 */
namespace SiteCashLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// This interface describes one money item which contains the current money counter and the value of the last notification
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("78DB9A33-C123-4369-BC36-1F11ACE6AC0B")]
    public interface IAccumulatedMoneyItem {
        
        /// <summary>
        /// Cash values use DispIds 1 and 2 and are double, while transaction counts use 3 and 4 and
        /// are int. Each pair places the current value before the notified one.
        /// </summary>
        [DispId(1)]
        double CurrentCashAmount {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        double LastCashNotify {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        int CurrentTransactions {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(4)]
        int LastTransactionsNotify {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// AccumulatedMoneyStorage interface
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("ADBD0C7C-E237-4989-876F-61F77D243006")]
    public interface IAccumulatedMoneyStorage {
        
        [DispId(1)]
        double TotalCurrentMoney {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// COM DATE values marshal to System.DateTime, so both dates arrive with no time zone
        /// attached.
        /// </summary>
        [DispId(2)]
        System.DateTime LastResetDate {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        System.DateTime LastEMailNotificationDate {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The device name goes in as a BSTR. The item comes back as a late-bound IDispatch object,
        /// so C# sees only object and must cast it to a matching interface or use dynamic.
        /// </summary>
        [DispId(4)]
        object this[string deviceName] {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        void ZeroAllMoney();
        
        /// <summary>
        /// deviceName and emailAddress are optional, and a C# caller that leaves them out sends
        /// empty BSTRs. reason is passed through as a plain int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(52)]
        void SendNotificationEMail([In] int reason, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string deviceName, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string emailAddress);
        
        /// <summary>
        /// The amount is a double, so a value such as 0.1 is held as the nearest binary fraction,
        /// unlike the CURRENCY-based decimal calls of the formatter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(53)]
        void SetCurrentMoney([In] double value);
    }
    
    /// <summary>
    /// This interface describes the AccumulatedMoneyStorage. It contains all AccumulatedMoneyItem's and provides methods for adding cash to the right item, which leads for corresponding event firings.
    /// </summary>
    [ComImport()]
    [Guid("65233D34-ACC1-45A5-8B63-AEED0B1C7ACB")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAccumulatedMoneyStorage2 : IAccumulatedMoneyStorage {
        
        #region IAccumulatedMoneyStorage Members
        
        /// <summary>
        /// These members are repeated from IAccumulatedMoneyStorage so they fill the first vtable
        /// slots. Removing or reordering any of them would shift the slot of GetDeviceNames and
        /// break calls through the vtable.
        /// </summary>
        [DispId(1)]
        double TotalCurrentMoney {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        System.DateTime LastResetDate {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        System.DateTime LastEMailNotificationDate {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(4)]
        object this[string deviceName] {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        void ZeroAllMoney();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(52)]
        void SendNotificationEMail([In] int reason, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string deviceName, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string emailAddress);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(53)]
        void SetCurrentMoney([In] double value);
        #endregion
        
        /// <summary>
        /// DispId 54 follows the method ids 51 to 53. The names come back as a late-bound IDispatch
        /// object whose members the caller must reach at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(54)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetDeviceNames();
    }
    
    /// <summary>
    /// This interface describes the currency converter, which formats or parses a local currency.
    /// </summary>
    [ComImport()]
    [Guid("1E79222D-A544-48B9-A73F-25FA005112D3")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICurrencyFormatter2 {
        
        [DispId(1)]
        string CurrencySymbol {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// SymPlacement and CurDigits are plain ints that Initialize on ICurrencyFormatter4 sets
        /// together with the symbol.
        /// </summary>
        [DispId(2)]
        int SymPlacement {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        int CurDigits {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Format2 and ParseString2 work on double, while Format and ParseString work on decimal
        /// marshaled as COM CURRENCY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Format2([In] double value, [In] bool additionalCurrencyStr);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        double ParseString2([In, MarshalAs(UnmanagedType.BStr)] string input);
        
        /// <summary>
        /// UnmanagedType.Currency sends the decimal as a 64-bit integer scaled by 10,000, so only
        /// four decimal places survive. For example, 12.34567 becomes 123456.7, which rounds to
        /// 123457 and reads back as 12.3457. Values beyond about ±922 trillion cannot be
        /// represented.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Format([In, MarshalAs(UnmanagedType.Currency)] decimal value, [In] bool additionalCurrencyStr);
        
        /// <summary>
        /// The parsed amount comes back through the same CURRENCY form, so it has at most four
        /// decimal places.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal ParseString([In, MarshalAs(UnmanagedType.BStr)] string input);
    }
    
    /// <summary>
    /// This interface describes the currency converter, which formats or parses a local currency.
    /// </summary>
    [ComImport()]
    [Guid("860325B6-6B65-4A0C-A71E-2FDB1FE809B5")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICurrencyFormatter3 : ICurrencyFormatter2 {
        
        #region ICurrencyFormatter2 Members
        
        /// <summary>
        /// The seven ICurrencyFormatter2 members keep their original slot order, which places
        /// ISOCode after them at DispId 8.
        /// </summary>
        [DispId(1)]
        string CurrencySymbol {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        int SymPlacement {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        int CurDigits {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Format2([In] double value, [In] bool additionalCurrencyStr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        double ParseString2([In, MarshalAs(UnmanagedType.BStr)] string input);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Format([In, MarshalAs(UnmanagedType.Currency)] decimal value, [In] bool additionalCurrencyStr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal ParseString([In, MarshalAs(UnmanagedType.BStr)] string input);
        #endregion
        
        [DispId(8)]
        string ISOCode {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
    
    /// <summary>
    /// This interface describes the currency converter, which formats or parses a local currency.
    /// </summary>
    [ComImport()]
    [Guid("6AC3D27A-8346-446F-AB01-6ACB77AF6518")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICurrencyFormatter4 : ICurrencyFormatter3, ICurrencyFormatter2 {
        
        #region ICurrencyFormatter2 Members
        
        /// <summary>
        /// Both ICurrencyFormatter3 and ICurrencyFormatter2 are named as bases, yet all eight
        /// inherited members are still repeated here, in their original order, ahead of Initialize
        /// and SetLCID.
        /// </summary>
        [DispId(1)]
        string CurrencySymbol {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(2)]
        int SymPlacement {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(3)]
        int CurDigits {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Format2([In] double value, [In] bool additionalCurrencyStr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        double ParseString2([In, MarshalAs(UnmanagedType.BStr)] string input);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Format([In, MarshalAs(UnmanagedType.Currency)] decimal value, [In] bool additionalCurrencyStr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal ParseString([In, MarshalAs(UnmanagedType.BStr)] string input);
        #endregion
        
        #region ICurrencyFormatter3 Members
        
        [DispId(8)]
        string ISOCode {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        #endregion
        
        /// <summary>
        /// The arguments come in the order symbol, digits, placement, while the matching properties
        /// are numbered 1 for symbol, 2 for placement and 3 for digits. curDigits and symPlacement
        /// are both int, so swapping them still compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(50)]
        void Initialize([In, MarshalAs(UnmanagedType.BStr)] string currencySymbol, [In] int curDigits, [In] int symPlacement);
        
        /// <summary>
        /// The locale is passed as a numeric Windows LCID held in a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        void SetLCID([In] int localeId);
    }
}
