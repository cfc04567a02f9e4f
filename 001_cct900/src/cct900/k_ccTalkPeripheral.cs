/*
 * Drives a ccTalk peripheral with anti-pin and escrow flaps that works alongside a coin selector.
 * Init links it to the matching active device, subscribes to that device's NotifyPeripherals event
 * and copies its own escrow flag to the device. OnNotifyPeripherals then sets the escrow flaps for
 * route events and starts the reject motor on bursts of size-reject events. PollDevice refreshes
 * mk_PeripheralStatus, and the coin selector reads the flap state from it through LastEscrowState
 * to learn when a requested escrow is done. Pausing and Exit switch the anti-pin off; Init and
 * resuming apply the configured setting, or Active without peripheral settings.
 */
using System;
using System.Collections.Generic;


namespace cct900
{
    internal class k_ccTalkPeripheral : k_ccTalkDevice
    {
        #region Fields
        /// <summary>
        /// Set in Init; Exit unsubscribes from this device.
        /// </summary>
        private k_ccTalkDevice mk_ControllingDevice = null; // an accompanying device that may drive this peripheral
        private whCcTalkCommunication.whPeripheralStatus mk_PeripheralStatus = new whCcTalkCommunication.whPeripheralStatus(true);
        /// <summary>
        /// Time of the last size-reject event and the count in the current burst;
        /// OnNotifyPeripherals compares each gap between consecutive events with 1 second.
        /// </summary>
        private DateTime mk_LastEventTime;
        private int mi_EventCount;
        #endregion

        #region Properties
        /// <summary>
        /// Reflects the flap state from the latest successful poll, not a fresh device read.
        /// </summary>
        internal whCcTalkCommunication.whEscrowState LastEscrowState { get { return mk_PeripheralStatus.EscrowFlaps; } }
        #endregion

        #region Methods
        internal k_ccTalkPeripheral(k_cct900Settings.k_DeviceConfig ak_DeviceConfig) : base(ak_DeviceConfig)
        {
            mk_Device = new whCcTalkCommunication.whPeripheralComm();
        }

        internal override bool Init(List<k_ccTalkDevice> ak_ActiveDevices)
        {
            // Burst detection starts from zero, timed from Init.
            mi_EventCount = 0;
            mk_LastEventTime = DateTime.UtcNow;

            whCcTalkCommunication.whPeripheralComm Comm = mk_Device as whCcTalkCommunication.whPeripheralComm;
            if (!base.Init(ak_ActiveDevices))
                return false;

            // Without peripheral settings the anti-pin defaults to Active and no device is linked,
            // so no route events arrive here.
            if (mk_DeviceConfig.mk_PeripheralSettings == null)
            {
                Comm.SetupAntiPin(whCcTalkCommunication.whAntiPinSetting.Active);
                return true;
            }

            Comm.SetupAntiPin(mk_DeviceConfig.mk_PeripheralSettings.me_AntiPinSetting);

            if (ak_ActiveDevices != null)
            {
                foreach (k_ccTalkDevice CheckDevice in ak_ActiveDevices)
                {
                    // Matches the device at the configured peripheral address or, when that
                    // address is 0, any coin acceptor. The loop does not stop at the first match,
                    // so every match is subscribed and mk_ControllingDevice ends as the last one.
                    if (CheckDevice.DeviceConfig.mc_Address == mk_DeviceConfig.mk_PeripheralSettings.mc_PeripheralAddress
                        || (CheckDevice.DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.CoinAcceptor
                            && mk_DeviceConfig.mk_PeripheralSettings.mc_PeripheralAddress == 0))
                    {
                        mk_ControllingDevice = CheckDevice;
                        mk_ControllingDevice.NotifyPeripherals += OnNotifyPeripherals;
                        ((k_ccTalkCoinSelector) CheckDevice).Peripheral = this;
                        // Copies this peripheral's escrow flag to the linked device, so the
                        // selector's escrow checks agree with the peripheral's.
                        mk_ControllingDevice.DeviceConfig.mb_EscrowEnabled = mk_DeviceConfig.mb_EscrowEnabled;
                    }
                }
            }

            return true;
        }

        internal override void Exit()
        {
            // The anti-pin is switched off before base.Exit, and only while the connection is
            // open.
            if (mk_Device.IsOpen)
                ((whCcTalkCommunication.whPeripheralComm)mk_Device).SetupAntiPin(whCcTalkCommunication.whAntiPinSetting.Disabled);

            base.Exit();

            if (mk_ControllingDevice != null)
                mk_ControllingDevice.NotifyPeripherals -= OnNotifyPeripherals;
        }

        internal override bool SetPaused(bool ab_Paused)
        {
            // Pausing or resuming restarts the burst count.
            mi_EventCount = 0;
            whCcTalkCommunication.whPeripheralComm Comm = mk_Device as whCcTalkCommunication.whPeripheralComm;
            if (ab_Paused)
            {
                // Pausing reports whether disabling the anti-pin succeeded; resuming always
                // returns true.
                return Comm.SetupAntiPin(whCcTalkCommunication.whAntiPinSetting.Disabled) == whCcTalkCommunication.whCcTalkErrors.OK;
            }
            else
            {
                whCcTalkCommunication.whAntiPinSetting SetAntiPin = (mk_DeviceConfig.mk_PeripheralSettings == null) ? whCcTalkCommunication.whAntiPinSetting.Active
                                                                                                                   : mk_DeviceConfig.mk_PeripheralSettings.me_AntiPinSetting;
                Comm.SetupAntiPin(SetAntiPin);
            }
            return true;
        }

        internal override bool PollDevice()
        {
            if (!mk_Device.IsOpen)
                return false;

            // Stores the state read into mk_PeripheralStatus, which LastEscrowState exposes to the
            // coin selector; a failure is logged only when the retry counter is still 0.
            if (((whCcTalkCommunication.whPeripheralComm)mk_Device).GetPeripheralState(ref mk_PeripheralStatus) != whCcTalkCommunication.whCcTalkErrors.OK)
            {
                if (mi_PollRetryCount++ == 0)
                    LogError();
                return false;
            }

            return true;
        }

        internal override void Route(bool ab_Accept, int ai_Index)
        {
            // Only a reject has an effect: it starts the reject motor and logs a failed command.
            if (!ab_Accept && ((whCcTalkCommunication.whPeripheralComm)mk_Device).StartMotorReject() != whCcTalkCommunication.whCcTalkErrors.OK)
                LogError();
        }
        #endregion

        #region Event handling
        public void OnNotifyPeripherals(whCcTalkCommunication.whSelPollResponse ae_PollResponse)
        {
            whCcTalkCommunication.whSelPollEvent e_Event = ae_PollResponse.Status;
            DateTime k_LastTime;
            switch (e_Event)
            {
                case whCcTalkCommunication.whSelPollEvent.LargeCoinRejected:
                case whCcTalkCommunication.whSelPollEvent.SmallerThanExpectedCoinRejected:
                    // Example: rejects at 0.0, 0.5 and 1.7 s give counts 1, 2 and then 1 again,
                    // since the last gap exceeds 1 s. With every gap at most 1 s, the eleventh
                    // event brings the count to 11, which exceeds 10, resets it and starts the
                    // reject motor.
                    k_LastTime = mk_LastEventTime;
                    mk_LastEventTime = DateTime.UtcNow;
                    if ((mk_LastEventTime - k_LastTime).TotalSeconds > 1.0)
                    {
                        mi_EventCount = 1;
                        break;
                    }
                    if (++mi_EventCount > 10)
                    {
                        mi_EventCount = 0;
                        Route(false, 0);
                        break;
                    }
                    break;

                case whCcTalkCommunication.whSelPollEvent.CoinRouteAccept:
                    // Sets the flaps to Accept with the configured escrow duration times 10, or 0
                    // without peripheral settings; the selector polls LastEscrowState until the
                    // flaps reach this state.
                    if (mk_DeviceConfig.mb_EscrowEnabled)
                        ((whCcTalkCommunication.whPeripheralComm)mk_Device).SetupEscrow(whCcTalkCommunication.whEscrowState.Accept,
                            (mk_DeviceConfig.mk_PeripheralSettings == null) ? 0 : mk_DeviceConfig.mk_PeripheralSettings.mi_EscrowDuration * 10);
                    break;

                case whCcTalkCommunication.whSelPollEvent.CoinRouteReject:
                    // Same as the accept case, with the flaps set to Reject.
                    if (mk_DeviceConfig.mb_EscrowEnabled)
                        ((whCcTalkCommunication.whPeripheralComm)mk_Device).SetupEscrow(whCcTalkCommunication.whEscrowState.Reject,
                            (mk_DeviceConfig.mk_PeripheralSettings == null) ? 0 : mk_DeviceConfig.mk_PeripheralSettings.mi_EscrowDuration * 10);
                    break;

                default:
                    // Any other selector event breaks a burst, so the count restarts; route events
                    // leave it unchanged.
                    mi_EventCount = 0;
                    break;
            }
        }
        #endregion
    }
}
