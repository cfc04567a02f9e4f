// DeviceBaseLib interfaces that 001 cct900 implements and raises and no file held. Their members
// are those cct900 offers for them; the IIDs are not in the repository.
using System;
using System.Runtime.InteropServices;

namespace DeviceBaseLib
{
    /// <summary>A device that takes money; pull mode and change are optional (E_NOTIMPL).</summary>
    public interface ISiteCashMonetaryDevice
    {
        void DebitTrial([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal CheckChange([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        void PayOutChange([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        void EnterPullMode([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        void ExitPullMode([In] bool eatMoney);
        decimal MoneyBeingInLimbo { [return: MarshalAs(UnmanagedType.Currency)] get; }
        decimal AvailablePullMoney { [return: MarshalAs(UnmanagedType.Currency)] get; }
        bool Volatile { get; }
    }

    /// <summary>A device that holds inserted money in escrow until the host accepts or rejects it.</summary>
    public interface ISiteCashEscrowDevice
    {
        int CoinCount { get; }
        bool EscrowEnabled { get; }
        bool SequentialReturn { get; }
        bool SingleReturn { get; }
        void Accept([In] int al_SlotNumber);
        void AcceptAll();
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCoinValue([In] int al_SlotNumber);
        void Reject([In] int al_SlotNumber);
        void RejectAll();
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ISiteCashMonetaryDeviceEvents
    {
        /// <summary>Money was paid in.</summary>
        void OnInpayment([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ISiteCashEscrowDeviceEvents
    {
        /// <summary>Money went into escrow.</summary>
        void OnEscrowed([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
    }
}
