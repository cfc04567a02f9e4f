// CreditCardLib: the card data, card reader and payment-gateway interfaces of the kiosk's payment
// system, written from the gateway plug-in (027 k_BraleZo) that implements and calls them. The
// IIDs, the enum values and which version of IProcessingGateway brought which member are not in
// the repository; the members are grouped by the features their names tell.
namespace CreditCardLib
{
    using System;
    using System.Runtime.InteropServices;

    public enum e_CardType
    {
        e_CardType_Unknown = 0,
        e_CardType_Visa,
        e_CardType_MasterCard,
        e_CardType_Maestro,
        e_CardType_Amex,
        e_CardType_DinersClub,
        e_CardType_DanCard
    }

    /// <summary>The card brands a gateway accepts (IProcessingGateway.CreditCards).</summary>
    public enum e_CreditCardType
    {
        e_Amex = 1,
        e_Visa,
        e_MasterCard,
        e_DinersClub,
        e_DanCard
    }

    public interface ICreditCardInfo
    {
        string Number { [return: MarshalAs(UnmanagedType.BStr)] get; }
        int Year { get; }
        int Month { get; }
        string FirstName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string LastName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>An e_CardType value.</summary>
        int CardType { get; }
    }

    public interface ICreditCardInfo5 : ICreditCardInfo
    {
        /// <summary>The card verification code (CVV2) the customer entered.</summary>
        string CVCode { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    /// <summary>The card reader device of the SiteCash device collection ("CreditCard").</summary>
    public interface ICreditCard { }

    /// <summary>A transaction as the host may ask for it.</summary>
    public interface ITransactionData
    {
        decimal Amount { [return: MarshalAs(UnmanagedType.Currency)] get; }
        object CreditCard { get; }
        int TransactionID { get; }
    }

    public interface IProcessingGateway
    {
        void Init([In, MarshalAs(UnmanagedType.IDispatch)] object ak_SiteCash, [In, MarshalAs(UnmanagedType.IUnknown)] object pLogfile);
        void Shutdown();
        void ValidateCard([In] object pCardInfo, [In] int lTransID);
        void DebitCard([In] object ak_CardInfo, [In, MarshalAs(UnmanagedType.Currency)] decimal cyAmount, [In] int lTransID);
        void CheckChange([In, MarshalAs(UnmanagedType.Currency)] decimal acy_Amount);
        void PayOutChange([In, MarshalAs(UnmanagedType.Currency)] decimal acy_Amount);
        void FinalizeTransactions();
        void IsCurrencySupported([In, MarshalAs(UnmanagedType.BStr)] string sCurSym);
        string DisplayName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>The e_CreditCardType values of the accepted brands.</summary>
        object CreditCards { get; }
        void ShowConfigDialog([In] int ah_ParentWnd);
        void LoadDefaultSettings();
        void Load([In, MarshalAs(UnmanagedType.IDispatch)] object ak_XMLDomNode);
        void Save([In, MarshalAs(UnmanagedType.IDispatch)] object ak_XMLDomNode);
    }

    public interface IProcessingGateway3 : IProcessingGateway
    {
        void FillUpCardBegin([In] object pCardInfo, [In, MarshalAs(UnmanagedType.Currency)] decimal cyAmount, [In] int lTransID);
        void FillUpCardEnd([In] object pCardInfo, [In] int lTransID);
        void GetCardBalance([In] object pCardInfo, [In] int lTransID);
        void GetLastTransactionInfo(out ICreditCardInfo ppCardInfo, out int pTransactionType, out int pTransactionTime);
    }

    public interface IProcessingGateway4 : IProcessingGateway3
    {
        bool RegisterServiceEnabled { get; set; }
        void StartRegisterService([In] object pCardInfo, [In] int lTransID);
    }

    /// <summary>Optional services by id (ServiceEnabled is an indexed property of the type library).</summary>
    public interface IProcessingGateway5 : IProcessingGateway4
    {
        bool get_ServiceEnabled([In] int lServiceID);
        void set_ServiceEnabled([In] int lServiceID, [In] bool pVal);
        void StartService([In] object pCardInfo, [In] int lTransID, [In] int lServiceID);
    }

    /// <summary>The events a gateway raises to the host.</summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IGatewayEvents
    {
        void OnOutpayment([In, MarshalAs(UnmanagedType.Currency)] decimal acy_Amount);
        void OnProgressChange([In] int lTransID, [In] int lCur, [In] int lMax, [In, MarshalAs(UnmanagedType.BStr)] string sStatusTxt);
        void OnTransactionComplete([In] int lTransID, [In] object pCreditCardInfo, [In, MarshalAs(UnmanagedType.BStr)] string ErrorTxt, [In, MarshalAs(UnmanagedType.Currency)] decimal cyAmount, [In] int hResult);
        void OnBlockCardReader([In] bool avb_Block);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IGatewayEvents2
    {
        /// <summary>Asks the host to show a page (the bank's 3-D Secure page) in the named dialog.</summary>
        void OnGatewayNavigate([In, MarshalAs(UnmanagedType.BStr)] string sUrl, [In, MarshalAs(UnmanagedType.BStr)] string sDialogName, [In] bool avb_Terminate);
    }
}
