/*
 * Drives a ccTalk bill validator through whValidatorComm. After opening, it waits briefly for the
 * device category to appear. Init pushes the escrow flag and the 16 per-bill inhibit entries from
 * the device config, then clears the master inhibit, and Exit sets it again. PollDevice reads a
 * batch of up to 16 events and turns them into accepted, escrowed, rejected and message
 * notifications. A bill the host keeps in escrow is remembered in mi_LastEscrowedBillIndex until a
 * later poll sees it stacked or rejected, or sees the validator idling; Route sends the stack or
 * return command.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;


namespace cct900
{
    internal class k_ccTalkBillValidator : k_ccTalkDevice
    {
        /// <summary>
        /// Index of the bill held in escrow for the host, or -1 when none is pending; PollDevice
        /// sets it, and the Rejected and Idling cases read it.
        /// </summary>
        int mi_LastEscrowedBillIndex = -1;

        internal k_ccTalkBillValidator(k_cct900Settings.k_DeviceConfig ak_DeviceConfig) : base(ak_DeviceConfig)
        {
            mk_Device = new whCcTalkCommunication.whValidatorComm();
        }

        internal override bool Open()
        {
            if (!base.Open())
                return false;

            // Waits for a category other than Unknown. The pre-increment allows at most four 100
            // ms sleeps (Count 1 to 4), about 400 ms, and the method returns true whether or not
            // the category arrived.
            int Count = 0;
            while ((mk_Device.Category == whCcTalkCommunication.whCcTalkCategory.Unknown) && (++Count < 5))
                Thread.Sleep(100);
            
            return true;
        }
        internal override bool Init(List<k_ccTalkDevice> ak_ActiveDevices)
        {
            whCcTalkCommunication.whValidatorComm B = mk_Device as whCcTalkCommunication.whValidatorComm;
            if (!base.Init(ak_ActiveDevices))
                return false;

            // The device's escrow mode follows the same config flag that PollDevice checks before
            // offering a bill for escrow.
            B.EscrowEnabled = mk_DeviceConfig.mb_EscrowEnabled;

            // Only the first 16 bill settings are copied, so mk_CoinOrBillSettings must hold at
            // least 16 entries or the loop throws.
            whCcTalkCommunication.whValBillStatus[] BillInhibits = new whCcTalkCommunication.whValBillStatus[16];
            for (int i = 0; i < 16; i++)
            {
                BillInhibits[i].Inhibit = mk_DeviceConfig.mk_CoinOrBillSettings[i].mb_Enabled;
            }

            B.SetBillInhibit(BillInhibits);
            // The master inhibit is cleared only after the per-bill table has been sent, so
            // acceptance starts with that table in place.
            B.MasterInhibit = false;

            return true;
        }

        internal override void Exit()
        {
            whCcTalkCommunication.whValidatorComm B = mk_Device as whCcTalkCommunication.whValidatorComm;
            // The master inhibit is set before base.Exit runs.
            B.MasterInhibit = true;

            base.Exit();
        }
        
        internal override bool SetPaused(bool ab_Paused)
        {
            whCcTalkCommunication.whValidatorComm B = mk_Device as whCcTalkCommunication.whValidatorComm;
            B.MasterInhibit = ab_Paused;
            // Returns whether the master inhibit reads back as the requested value.
            return ab_Paused == B.MasterInhibit;
        }

        internal override bool PollDevice()
        {
            if (!mk_Device.IsOpen)
                return false;

            int Count = 0;
            whCcTalkCommunication.whValidatorComm B = mk_Device as whCcTalkCommunication.whValidatorComm;
            whCcTalkCommunication.whValPollResponse[] PollResponse = new whCcTalkCommunication.whValPollResponse[16];
            B.PollValidator(ref PollResponse, ref Count);
            if (B.LastError != whCcTalkCommunication.whCcTalkErrors.OK)
            {
                // Only the first failure of a run is logged: the post-increment sees 0 only on the
                // first failure, and a successful poll resets the counter.
                if (mi_PollRetryCount++ == 0)
                    LogError();
                return false;
            }
            mi_PollRetryCount = 0;

            // Count is the number of events the poll filled in, handled in order.
            for (int i = 0; i < Count; i++)
            {
                switch (PollResponse[i].Status)
                {
                    case whCcTalkCommunication.whValPollEvent.EscrowOrStacked:
                        // Any stacked or escrowed event clears the pending index before the bill
                        // position decides whether a new one is stored.
                        mi_LastEscrowedBillIndex = -1;
                        switch (PollResponse[i].BillPosition)
                        {
                            case whCcTalkCommunication.whValBillPosition.AtStoker:
                                Fire_NotifyNoteAccepted(PollResponse[i].BillIndex, this);
                                break;

                            case whCcTalkCommunication.whValBillPosition.AtEscrow:
                                // Stacks the bill at once when escrow is off or the escrow
                                // notification returns false; otherwise the bill stays in escrow
                                // and its index is stored.
                                if (!mk_DeviceConfig.mb_EscrowEnabled
                                    || !Fire_NotifyNoteEscrowed(PollResponse[i].BillIndex, this))
                                    Route(true, PollResponse[i].BillIndex);
                                else
                                {
                                    mi_LastEscrowedBillIndex = PollResponse[i].BillIndex;
                                    // Keeps the bill held for the host and continues with the
                                    // remaining events in the batch.
                                    break;
                                }
                                break;

                            default:
                                // Any other bill position sends the bill back to the customer.
                                Route(false, PollResponse[i].BillIndex);
                                break;
                        }
                        break;

                    case whCcTalkCommunication.whValPollEvent.Rejected:
                        // Reports the escrowed bill's index, or -1 when no bill was pending. The
                        // bill has left escrow, so nothing is pending any more.
                        Fire_NotifyNoteRejected(mi_LastEscrowedBillIndex, this);
                        mi_LastEscrowedBillIndex = -1;
                        break;

                    case whCcTalkCommunication.whValPollEvent.Idling:
                        // Returns the pending escrowed bill when the validator reports idling. The
                        // index is cleared when the validator reports the bill returned, so the
                        // return is not sent again after that.
                        if (mi_LastEscrowedBillIndex >= 0)
                            Route(false, mi_LastEscrowedBillIndex);
                        break;

                    default:
                        // Other events become Info messages only when IsDangerosEvent flags them;
                        // the rest are dropped.
                        if (IsDangerosEvent(PollResponse[i].Status))
                            Fire_NotifyMessage(PollErrorString(PollResponse[i].Status), e_LogLevel.Info);
                        break;
                }
            }

            // Every successful poll ends with the master inhibit cleared.
            B.MasterInhibit = false;
            return true;
        }

        internal override void Route(bool ab_Accept, int ai_Index)
        {
            // Accept maps to Stack and reject to ReturnToCustomer; RouteBill takes only the route,
            // not an index.
            whCcTalkCommunication.whValBillRoute BillRoute = (ab_Accept) ? whCcTalkCommunication.whValBillRoute.Stack : whCcTalkCommunication.whValBillRoute.ReturnToCustomer;
            whCcTalkCommunication.whValidatorComm B = mk_Device as whCcTalkCommunication.whValidatorComm;
            B.RouteBill(BillRoute);
        }
    }
}
