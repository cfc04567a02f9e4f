// Stand-in for the vendor ccTalk library whCcTalkCommunication (not available here): the types and
// members that 001 cct900 calls, talking to simulated ccTalk devices (whSimulatedBus) instead of
// serial ports. The code uses several spellings of some names; each spelling is defined here with
// one value.
using System;
using System.Collections.Generic;

namespace whCcTalkCommunication
{
    public enum whCcTalkErrors
    {
        ccTalkErrorNoError = 0, OK = 0, Ok = 0, DEVNOERROR = 0,
        ccTalkErrorPortNotValid, ccTalkErrorPortNotOpen, ccTalkErrorMissingDcbCheckEvent, ccTalkErrorPortNotClosed,
        ccTalkErrorUnableToSendDataBlock, ccTalkErrorPortAlreadyOpened, ccTalkErrorPortClosed, ccTalkErrorNoEchoEvent,
        ccTalkErrorNoReply, ccTalkErrorClosingWithNoEvent, ccTalkErrorCharReceivedFailure, ccTalkErrorNacFromDevice,
        ccTalkErrorWrongChecksum, ccTalkErrorPollMissed, ccTalkErrorInvalidPayload, ccTalkErrorDestIncorrectAdd,
        ccTalkErrorRefPointerNotValid, ccTalkErrorBillRoutingNoBill, ccTalkErrorBillRoutingFailed,
        ccTalkErrorCommandNotValidForThisDevice, ccTalkErrorUnknownDeviceType, ccTalkErrorPaymentExceeded,
        ccTalkErrorNoCloneFile, ccTalkErrorWrongDataFile, ccTalkErrorOpCanceledByHost, ccTalkErrorUnspecified
    }

    /// <summary>The device kinds; coin acceptor 1 and bill validator 2 as 020's configuration data numbers them.</summary>
    public enum whCcTalkCategory
    {
        Unknown = 0, UnknownDev = 0,
        CoinAcceptor = 1, Coin = 1, SelectorDev = 1,
        BillValidator = 2, ValidatorDev = 2,
        NonPaymentPeripheral = 4, Peripheral = 4, Datakey = 4
    }

    public enum whSelPollEvent
    {
        ccTalkSelecPollEventCoinAccepted = 1, CoinRouteAccept = 1,
        CoinRouteReject, ccTalkSelecPollEventRejectCoinNotRecognized, ccTalkSelecPollEventRejectCoinInvalid,
        ccTalkSelecPollEventRejectCoinMultipleWindow, ccTalkValidatorPollEventBusy, ccTalkValidatorPollEventCoinNotValidated,
        ccTalkValidatorPollEventStringFraud, LargeCoinRejected, SmallerThanExpectedCoinRejected,
        ccTalkSelecPollEventReset, ccTalkSelecPollEventUnknown, ccTalkCoinChangerPollEventReturnLever,
        ccTalkCoinChangerPollEventInhibited1, ccTalkCoinChangerPollEventInhibited2, ccTalkCoinChangerPollEventInhibited3,
        ccTalkCoinChangerPollEventInhibited4, ccTalkCoinChangerPollEventInhibited5, ccTalkCoinChangerPollEventInhibited6,
        ccTalkCoinChangerPollEventInhibited7, ccTalkCoinChangerPollEventInhibited8, ccTalkCoinChangerPollEventInhibited9,
        ccTalkCoinChangerPollEventInhibited10, ccTalkCoinChangerPollEventInhibited11, ccTalkCoinChangerPollEventInhibited12,
        ccTalkCoinChangerPollEventInhibited13, ccTalkCoinChangerPollEventInhibited14, ccTalkCoinChangerPollEventInhibited15,
        ccTalkCoinChangerPollEventInhibited16, ccTalkChangerPollEventPaying, ccTalkChangerPollEventRouteFailure,
        ccTalkChangerPollEventCoinasRemoved, ccTalkChangerPollEventTubeJam, ccTalkChangerPollEventROMChksumErr,
        ccTalkChangerPollEventPossibleCreditedCoinRemoval
    }

    public enum whValPollEvent
    {
        ccTalkValidatorPollEventNothing = 0, Idling = 0,
        ccTalkValidatorPollEventNoteAccepted = 1, EscrowOrStacked = 1,
        ccTalkValidatorPollEventReturnedNote = 2, Rejected = 2,
        ccTalkValidatorPollEventReset, ccTalkValidatorPollEventUnknown, ccTalkValidatorPollEventMasterInhibit,
        ccTalkValidatorPollEventRejectingBillValidationFail, ccTalkValidatorPollEventRejectingBillTransportProblem,
        ccTalkValidatorPollEventRejectingBillOnInhibit, ccTalkValidatorPollEventRejectingBillOnDIPInhibit,
        ccTalkValidatorPollEventRejectingBillDuringTransport, ccTalkValidatorPollEventRejectingBillInStacker,
        ccTalkValidatorPollEventRejectingBillSensor1Blocked, ccTalkValidatorPollEventRejectingBillSensor2Blocked,
        ccTalkValidatorPollEventDevice_Stacker_OK, ccTalkValidatorPollEventStacker_Removed,
        ccTalkValidatorPollEventStacker_Inserted, ccTalkValidatorPollEventStacker_Faulty, ccTalkValidatorPollEventStacker_Full,
        ccTalkValidatorPollEventStacker_Jammed, ccTalkValidatorPollEventDeviceJammed, ccTalkValidatorPollEventOpto_Fraud_Detected,
        ccTalkValidatorPollEventString_Fraud_Detected, ccTalkValidatorPollEventValidatorBusy, ccTalkValidatorPollEventROMChksumErr,
        ccTalkValidatorPollEventMotrSpikeErr, ccTalkValidatorPollEventInvalidEscrowReq, ccTalkValidatorPollEventValidatorDisabled
    }

    /// <summary>The anti-pin flap: open (off), closed (on) or the maker's mode.</summary>
    public enum whAntiPinSetting
    {
        Open = 0, Disabled = 0,
        Closed = 1, Active = 1,
        Manufacturer = 2, PinEscrowedMessageRequestEveryPoll = 2
    }

    public enum whEscrowState { Disabled, Accept, Reject }
    public enum whValBillRoute { ReturnToCustomer, Stack }
    public enum whValBillPosition { AtEscrow, AtStoker }
    public enum whPortTypes { Serial, Usb }
    public enum whCcTalkEncryption { NoEncryption }
    public enum whCcTalkChecksumTypes { SimpleChecksum }

    /// <summary>A coin channel; Inhibit is the ccTalk inhibit-status bit: true lets the coin in.</summary>
    public struct whSelCoinStatus
    {
        public bool Override;
        public bool Inhibit;
        public int SorterPath;
    }

    /// <summary>A note channel; Inhibit as in whSelCoinStatus.</summary>
    public struct whValBillStatus
    {
        public bool Inhibit;
    }

    /// <summary>One event of a coin selector poll; CoinIndex is the channel, 0 to 15.</summary>
    public struct whSelPollResponse
    {
        public whSelPollEvent Status;
        public int CoinIndex;
        public bool CoinInserted;
        public int CoinPath;
    }

    /// <summary>One event of a bill validator poll; BillIndex is the channel, 0 to 15.</summary>
    public struct whValPollResponse
    {
        public whValPollEvent Status;
        public int BillIndex;
        public whValBillPosition BillPosition;
    }

    /// <summary>A channel's value in currency units (Value) with its currency ID.</summary>
    public struct whCoinValue
    {
        public double Value;
        public string ID;
        public int IntValue;
    }

    public struct whBillValue
    {
        public double Value;
        public string ID;
    }

    public struct whPeripheralStatus
    {
        public whEscrowState EscrowFlaps;
        public whAntiPinSetting AntiPin;

        public whPeripheralStatus(bool ab_Reset)
        {
            EscrowFlaps = whEscrowState.Disabled;
            AntiPin = whAntiPinSetting.Open;
        }
    }

    /// <summary>A ccTalk device at an address on a (simulated) serial port.</summary>
    public class whCcTalkComm
    {
        byte[] mc_PinCode = { 1, 2, 3, 4, 5, 6 };
        protected whSimulatedDevice mk_Sim;

        public int Port { get; set; }
        public byte Address { get; set; }
        public whCcTalkChecksumTypes ChecksumType { get; set; }
        public whCcTalkEncryption EncryptionMode { get; set; }
        public whCcTalkErrors LastError { get; protected set; }
        public bool IsOpen { get; private set; }

        public void InitPINCode(byte[] ac_PinCode) { mc_PinCode = (byte[])ac_PinCode.Clone(); }
        public byte[] GetPINCode() { return (byte[])mc_PinCode.Clone(); }

        /// <summary>Opens the port and checks that the device at Address answers.</summary>
        public whCcTalkErrors OpenComm()
        {
            if (IsOpen)
                return LastError = whCcTalkErrors.ccTalkErrorPortAlreadyOpened;
            if (Port < 1 || Port > whSimulatedBus.PortCount)
                return LastError = whCcTalkErrors.ccTalkErrorPortNotValid;
            mk_Sim = whSimulatedBus.Find(Port, Address);
            if (mk_Sim == null)
                return LastError = whCcTalkErrors.ccTalkErrorNoReply;
            IsOpen = true;
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors CloseComm()
        {
            if (!IsOpen)
                return LastError = whCcTalkErrors.ccTalkErrorPortClosed;
            IsOpen = false;
            mk_Sim = null;
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors ResetDevice(int ai_WaitMs)
        {
            if (!Answers())
                return LastError;
            mk_Sim.Reset();
            return LastError = whCcTalkErrors.OK;
        }

        /// <summary>
        /// True when the open device still answers; otherwise LastError tells why. A device taken
        /// off the bus gives no reply.
        /// </summary>
        protected bool Answers()
        {
            if (!IsOpen)
                LastError = whCcTalkErrors.ccTalkErrorPortClosed;
            else if (!mk_Sim.Connected)
                LastError = whCcTalkErrors.ccTalkErrorNoReply;
            else
                return true;
            return false;
        }

        public whCcTalkCategory Category { get { return Answers() ? mk_Sim.Category : whCcTalkCategory.Unknown; } }
        public string CategoryString { get { return Category.ToString(); } }
        public string Manufacturer { get { return Answers() ? mk_Sim.Manufacturer : ""; } }
        public string ProductCode { get { return Answers() ? mk_Sim.ProductCode : ""; } }
        public string SoftwareRevision { get { return Answers() ? mk_Sim.SoftwareRevision : ""; } }
        public uint SerialNumber { get { return Answers() ? mk_Sim.SerialNumber : 0; } }
    }

    public class whSelectorComm : whCcTalkComm
    {
        public bool MasterInhibit
        {
            get { return Answers() && mk_Sim.MasterInhibit; }
            set { if (Answers()) mk_Sim.MasterInhibit = value; }
        }

        public whCcTalkErrors SetCoinInhibit(whSelCoinStatus[] ak_Status)
        {
            if (!Answers())
                return LastError;
            for (int i = 0; i < 16 && i < ak_Status.Length; i++)
                mk_Sim.Inhibit[i] = ak_Status[i].Inhibit;
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors GetCoinStates(ref whSelCoinStatus[] ak_Status)
        {
            if (!Answers())
                return LastError;
            for (int i = 0; i < 16 && i < ak_Status.Length; i++)
                ak_Status[i].Inhibit = mk_Sim.Inhibit[i];
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors GetCoinValues(ref whCoinValue[] ak_Values)
        {
            if (!Answers())
                return LastError;
            for (int i = 0; i < 16 && i < ak_Values.Length; i++)
            {
                ak_Values[i].Value = mk_Sim.Values[i];
                ak_Values[i].ID = mk_Sim.CurrencyId;
                ak_Values[i].IntValue = (int)Math.Round(mk_Sim.Values[i] * 100);
            }
            return LastError = whCcTalkErrors.OK;
        }

        /// <summary>Gives the events since the last poll, as many as the array holds.</summary>
        public whCcTalkErrors PollSelector(ref whSelPollResponse[] ak_Responses, ref int ai_Count)
        {
            ai_Count = 0;
            if (!Answers())
                return LastError;
            foreach (KeyValuePair<int, bool> lk_Inserted in mk_Sim.TakeInserted(ak_Responses.Length))
            {
                int li_Coin = lk_Inserted.Key;
                bool lb_Accept = lk_Inserted.Value;
                ak_Responses[ai_Count].Status = lb_Accept ? whSelPollEvent.CoinRouteAccept : whSelPollEvent.ccTalkSelecPollEventRejectCoinInvalid;
                ak_Responses[ai_Count].CoinIndex = li_Coin;
                ak_Responses[ai_Count].CoinInserted = true;
                ak_Responses[ai_Count++].CoinPath = 0;
                if (lb_Accept)
                    mk_Sim.Credited.Add(li_Coin);
            }
            return LastError = whCcTalkErrors.OK;
        }
    }

    public class whValidatorComm : whCcTalkComm
    {
        public bool MasterInhibit
        {
            get { return Answers() && mk_Sim.MasterInhibit; }
            set { if (Answers()) mk_Sim.MasterInhibit = value; }
        }

        public bool EscrowEnabled
        {
            get { return Answers() && mk_Sim.EscrowEnabled; }
            set { if (Answers()) mk_Sim.EscrowEnabled = value; }
        }

        public whCcTalkErrors SetBillInhibit(whValBillStatus[] ak_Status)
        {
            if (!Answers())
                return LastError;
            for (int i = 0; i < 16 && i < ak_Status.Length; i++)
                mk_Sim.Inhibit[i] = ak_Status[i].Inhibit;
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors GetBillStates(ref whValBillStatus[] ak_Status)
        {
            if (!Answers())
                return LastError;
            for (int i = 0; i < 16 && i < ak_Status.Length; i++)
                ak_Status[i].Inhibit = mk_Sim.Inhibit[i];
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors GetBillValues(ref whBillValue[] ak_Values)
        {
            if (!Answers())
                return LastError;
            for (int i = 0; i < 16 && i < ak_Values.Length; i++)
            {
                ak_Values[i].Value = mk_Sim.Values[i];
                ak_Values[i].ID = mk_Sim.CurrencyId;
            }
            return LastError = whCcTalkErrors.OK;
        }

        /// <summary>
        /// Gives the events since the last poll: a note inserted goes to escrow (when enabled) or
        /// straight to the stacker, an inhibited one is rejected; routing adds its own event.
        /// </summary>
        public whCcTalkErrors PollValidator(ref whValPollResponse[] ak_Responses, ref int ai_Count)
        {
            ai_Count = 0;
            if (!Answers())
                return LastError;
            lock (mk_Sim)
            {
                while (ai_Count < ak_Responses.Length && mk_Sim.Events.Count > 0)
                {
                    ak_Responses[ai_Count++] = mk_Sim.Events[0];
                    mk_Sim.Events.RemoveAt(0);
                }
                while (ai_Count < ak_Responses.Length && mk_Sim.EscrowIndex < 0)
                {
                    List<KeyValuePair<int, bool>> lk_Inserted = mk_Sim.TakeInserted(1);
                    if (lk_Inserted.Count == 0)
                        break;
                    int li_Bill = lk_Inserted[0].Key;
                    ak_Responses[ai_Count].BillIndex = li_Bill;
                    if (!lk_Inserted[0].Value)
                        ak_Responses[ai_Count].Status = whValPollEvent.ccTalkValidatorPollEventRejectingBillOnInhibit;
                    else
                    {
                        ak_Responses[ai_Count].Status = whValPollEvent.EscrowOrStacked;
                        ak_Responses[ai_Count].BillPosition = mk_Sim.EscrowEnabled ? whValBillPosition.AtEscrow : whValBillPosition.AtStoker;
                        if (mk_Sim.EscrowEnabled)
                            mk_Sim.EscrowIndex = li_Bill;
                        else
                            mk_Sim.Credited.Add(li_Bill);
                    }
                    ai_Count++;
                }
            }
            return LastError = whCcTalkErrors.OK;
        }

        /// <summary>Stacks or returns the note held in escrow.</summary>
        public whCcTalkErrors RouteBill(whValBillRoute ae_Route)
        {
            if (!Answers())
                return LastError;
            lock (mk_Sim)
            {
                if (mk_Sim.EscrowIndex < 0)
                    return LastError = whCcTalkErrors.ccTalkErrorBillRoutingNoBill;
                whValPollResponse lr_Event = new whValPollResponse { BillIndex = mk_Sim.EscrowIndex };
                if (ae_Route == whValBillRoute.Stack)
                {
                    lr_Event.Status = whValPollEvent.EscrowOrStacked;
                    lr_Event.BillPosition = whValBillPosition.AtStoker;
                    mk_Sim.Credited.Add(mk_Sim.EscrowIndex);
                }
                else
                {
                    lr_Event.Status = whValPollEvent.Rejected;
                    mk_Sim.Returned.Add(mk_Sim.EscrowIndex);
                }
                mk_Sim.Events.Add(lr_Event);
                mk_Sim.EscrowIndex = -1;
            }
            return LastError = whCcTalkErrors.OK;
        }
    }

    public class whPeripheralComm : whCcTalkComm
    {
        public whCcTalkErrors SetupAntiPin(whAntiPinSetting ae_Setting)
        {
            if (!Answers())
                return LastError;
            mk_Sim.AntiPin = ae_Setting;
            return LastError = whCcTalkErrors.OK;
        }

        /// <summary>Opens the escrow flaps to the given side for a time in tenths of a second.</summary>
        public whCcTalkErrors SetupEscrow(whEscrowState ae_State, int ai_Duration)
        {
            if (!Answers())
                return LastError;
            mk_Sim.EscrowFlaps = ae_State;
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors StartMotorReject()
        {
            if (!Answers())
                return LastError;
            mk_Sim.EscrowFlaps = whEscrowState.Reject;
            return LastError = whCcTalkErrors.OK;
        }

        public whCcTalkErrors GetPeripheralState(ref whPeripheralStatus ak_Status)
        {
            if (!Answers())
                return LastError;
            ak_Status.EscrowFlaps = mk_Sim.EscrowFlaps;
            ak_Status.AntiPin = mk_Sim.AntiPin;
            return LastError = whCcTalkErrors.OK;
        }
    }
}
