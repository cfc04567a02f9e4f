/*
 * Drives a ccTalk coin selector and, when a peripheral is attached, hands escrow decisions to it.
 * Init writes 16 per-coin inhibit entries and clears the master inhibit. PollDevice reads up to 5
 * events, offers accepted coins to the host for escrow and forwards other events to peripherals.
 * The master inhibit also marks a pending peripheral escrow: Route with a negative index records
 * the wanted outcome, inhibits the selector and sends a synthetic route event to the peripheral.
 * Later polls wait until the peripheral's LastEscrowState matches, then report the result and
 * re-enable coin entry.
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace cct900
{
    internal class k_ccTalkCoinSelector : k_ccTalkDevice
    {
        #region Fields
        /// <summary>
        /// Set by k_ccTalkPeripheral.Init when a peripheral links itself to this selector;
        /// PollDevice reads its LastEscrowState.
        /// </summary>
        private k_ccTalkPeripheral mk_Peripheral = null; // a peripheral may be attached to handle the escrow of this selector
        /// <summary>
        /// The escrow outcome requested through Route with a negative index; Disabled means no
        /// peripheral escrow is pending.
        /// </summary>
        private whCcTalkCommunication.whEscrowState me_LastEscrowState = whCcTalkCommunication.whEscrowState.Disabled;
        #endregion

        #region Properties
        internal k_ccTalkPeripheral Peripheral
        {
            get { return mk_Peripheral; }
            set { mk_Peripheral = value;  }
        }
        #endregion

        #region Methods
        internal k_ccTalkCoinSelector(k_cct900Settings.k_DeviceConfig ak_DeviceConfig) : base(ak_DeviceConfig)
        {
            mk_Device = new whCcTalkCommunication.whSelectorComm();
        }

        internal override bool Init(List<k_ccTalkDevice> ak_ActiveDevices)
        {
            whCcTalkCommunication.whSelCoinStatus[] SelCoinStatus = new whCcTalkCommunication.whSelCoinStatus[16];

            if (!base.Init(ak_ActiveDevices))
                return false;

            for (int i = 0; i < 16; i++)
            {
                // Each of the first 16 coins gets no override and sorter path 0, with its inhibit
                // entry taken from the config's enabled flag; the config must hold at least 16
                // entries.
                SelCoinStatus[i].Override = false;
                SelCoinStatus[i].Inhibit = mk_DeviceConfig.mk_CoinOrBillSettings[i].mb_Enabled;
                SelCoinStatus[i].SorterPath = 0;
            }

            whCcTalkCommunication.whSelectorComm Comm = mk_Device as whCcTalkCommunication.whSelectorComm;
            Comm.SetCoinInhibit(SelCoinStatus);
            Comm.MasterInhibit = false;

            return true;
        }

        internal override bool SetPaused(bool ab_Paused)
        {
            whCcTalkCommunication.whSelectorComm Comm = mk_Device as whCcTalkCommunication.whSelectorComm;
            Comm.MasterInhibit  = ab_Paused;
            // Returns whether the master inhibit reads back as the requested value.
            return ab_Paused == Comm.MasterInhibit;
        }

        internal override bool PollDevice()
        {
            if (!mk_Device.IsOpen)
                return false;

            int Count = 0;
            whCcTalkCommunication.whSelectorComm Comm = mk_Device as whCcTalkCommunication.whSelectorComm;
            // Room for 5 events per poll; Count tells how many were filled in.
            whCcTalkCommunication.whSelPollResponse[] PollResponse = new whCcTalkCommunication.whSelPollResponse[5];
            Comm.PollSelector(ref PollResponse, ref Count);
            if (Comm.LastError != whCcTalkCommunication.whCcTalkErrors.OK)
            {
                // Only the first failure of a run is logged; a successful poll resets the counter.
                if (mi_PollRetryCount++ == 0)
                    LogError();
                return false;
            }
            mi_PollRetryCount = 0;

            // An inhibited selector signals a possible pending peripheral escrow; in this branch
            // the events just polled are not processed.
            if (Comm.MasterInhibit)
            {
                if (mk_DeviceConfig.mb_EscrowEnabled
                    && mk_Peripheral != null 
                    && me_LastEscrowState != whCcTalkCommunication.whEscrowState.Disabled)
                {
                    // Keeps waiting, still inhibited, until the peripheral's flaps report the
                    // requested state. For example, after Route(true, -1) the coin is reported
                    // accepted only once LastEscrowState is Accept.
                    if (me_LastEscrowState != mk_Peripheral.LastEscrowState)
                        return true;

                    switch (me_LastEscrowState)
                    {
                        case whCcTalkCommunication.whEscrowState.Accept:
                            // The coin index is not known at this point, so -1 is reported.
                            Fire_NotifyCoinAccepted(-1, this);
                            break;
                        case whCcTalkCommunication.whEscrowState.Reject:
                            Fire_NotifyCoinRejected(-1, this);
                            break;
                    }
                    // The escrow is settled, so no decision is pending any more.
                    me_LastEscrowState = whCcTalkCommunication.whEscrowState.Disabled;
                    Comm.MasterInhibit = false;
                }
                // Without escrow, without a peripheral, or with nothing pending, the selector
                // stays inhibited and the poll still counts as successful.
                return true;
            }
            // Coin entry is inhibited while the batch is handled and cleared again at the end.
            Comm.MasterInhibit = true;

            for (int i = 0; i < Count; i++)
            {
                if (PollResponse[i].Status == whCcTalkCommunication.whSelPollEvent.CoinRouteAccept)
                {
                    // Routes the coin as accepted at once when escrow is off or the escrow
                    // notification returns false; otherwise the host settles it later through
                    // Route.
                    if (!mk_DeviceConfig.mb_EscrowEnabled 
                        || !Fire_NotifyCoinEscrowed(PollResponse[i].CoinIndex, this))
                        Route(true, PollResponse[i].CoinIndex);
                }
                else
                {
                    if (IsDangerosEvent(PollResponse[i].Status))
                        Fire_NotifyMessage(PollErrorString(PollResponse[i].Status), e_LogLevel.Info);
                    // Non-accept events also go to peripherals;
                    // k_ccTalkPeripheral.OnNotifyPeripherals counts the size-reject ones.
                    Fire_NotifyPeripherals(PollResponse[i]);
                }
            }

            Comm.MasterInhibit = false;
            return true;
        }

        internal override void Route(bool ab_Accept, int ai_Index)
        {
            whCcTalkCommunication.whSelectorComm Comm = mk_Device as whCcTalkCommunication.whSelectorComm;
            // A negative index starts a peripheral escrow; a non-negative one settles the coin
            // directly.
            if (ai_Index < 0)
            {
                me_LastEscrowState = ab_Accept ? whCcTalkCommunication.whEscrowState.Accept
                                               : whCcTalkCommunication.whEscrowState.Reject;
                // The inhibit stays on until PollDevice sees the peripheral confirm the outcome.
                Comm.MasterInhibit = true;
                whCcTalkCommunication.whSelPollResponse PollResponse = new whCcTalkCommunication.whSelPollResponse();
                PollResponse.CoinIndex = ai_Index;
                PollResponse.CoinInserted = false;
                PollResponse.CoinPath = 0;
                // The status is CoinRouteAccept or CoinRouteReject, the two events the
                // peripheral's handler turns into an escrow flap setting.
                PollResponse.Status = ab_Accept ? whCcTalkCommunication.whSelPollEvent.CoinRouteAccept
                                                : whCcTalkCommunication.whSelPollEvent.CoinRouteReject;
                Fire_NotifyPeripherals(PollResponse);
            }
            else
            {
                // Direct routing ends any pending peripheral escrow and re-enables coin entry
                // before reporting the result.
                Comm.MasterInhibit = false;
                me_LastEscrowState = whCcTalkCommunication.whEscrowState.Disabled;
                if (ab_Accept)
                    Fire_NotifyCoinAccepted(ai_Index, this);
                else
                    Fire_NotifyCoinRejected(ai_Index, this);
            }
        }
        #endregion
    }
}
