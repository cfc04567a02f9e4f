/*
 * Base class for drivers that talk to ccTalk peripherals through a whCcTalkComm object: it holds
 * the device's configuration, an init retry counter, a poll retry counter and the next init time,
 * and exposes seven notification events whose subscriber lists are updated with lock-free
 * compare-and-swap loops. Derived classes assign mk_Device and implement SetPaused, PollDevice and
 * Route. They raise events through the protected Fire_* methods or write log text through
 * LogMessage, LogError and LogNotification. Init copies the configuration onto the device, opens
 * it through Open and checks the reported category, closing the port again on any failure. Static
 * helpers turn library error codes and coin or bill poll events into readable text and flag which
 * poll events count as dangerous.
 */
using System;
using System.Collections.Generic;
using whCcTalkCommunication;
using cct900;

namespace cct900
{
    /// <summary>
    /// Abstract base shared by the concrete device drivers; it stores configuration and wiring but
    /// never creates the whCcTalkComm instance itself.
    /// </summary>
    internal abstract class k_ccTalkDevice
    {
        /// <summary>
        /// Not assigned anywhere in this class. Open, Close, Init, LogError and LogNotification
        /// dereference it without a null check, so a derived class has to set it before any of them
        /// run; only IsOpen and LogMessage tolerate null here.
        /// </summary>
        protected whCcTalkComm mk_Device;
        /// <summary>
        /// Set once by the constructor; Init copies its port, address, checksum type, encryption
        /// mode and PIN onto mk_Device on every call, so edits to this object take effect at the
        /// next Init.
        /// </summary>
        protected k_cct900Settings.k_DeviceConfig mk_DeviceConfig;
        /// <summary>
        /// Only stored and exposed through PollRetryCount; nothing in this class reads or changes
        /// it.
        /// </summary>
        protected int mi_PollRetryCount;
        /// <summary>
        /// Changed in three places: Open adds one when OpenComm fails and clears it on success, and
        /// Init sets it to one above its entry value when the opened device reports the wrong
        /// category.
        /// </summary>
        protected int mi_InitRetryCount;

        /// <summary>
        /// Backing fields for the seven events below; each is null while it has no subscribers, is
        /// replaced atomically by the event's add and remove accessors, and is invoked by the
        /// matching Fire_* method.
        /// </summary>
        private NotifyPeripheralsDelegate mk_NotifyPeripheralsDelegate;
        private NotifyCoinEscrowedDelegate mk_NotifyCoinEscrowedDelegate;
        private NotifyCoinAcceptedDelegate mk_NotifyCoinAcceptedDelegate;
        private NotifyCoinRejectedDelegate mk_NotifyCoinRejectedDelegate;
        private NotifyNoteEscrowedDelegate mk_NotifyNoteEscrowedDelegate;
        private NotifyNoteAcceptedDelegate mk_NotifyNoteAcceptedDelegate;
        private NotifyNoteRejectedDelegate mk_NotifyNoteRejectedDelegate;
        private NotifyMessageDelegate mk_NotifyMessageDelegate; 

        /// <summary>
        /// Receives the whole poll response through Fire_NotifyPeripherals. Its accessors, like
        /// those of every event in this class, update the backing field without a lock so
        /// subscribers can be added or removed from several threads at once.
        /// </summary>
        public event NotifyPeripheralsDelegate NotifyPeripherals
        {
            add
            {
                // Snapshot of the current list; the loop below only publishes a new list if the
                // field still holds this exact snapshot.
                NotifyPeripheralsDelegate lk_NotifyPeripheralsDelegate = mk_NotifyPeripheralsDelegate;
                NotifyPeripheralsDelegate lk_PreviousNotifyPeripheralsDelegate;
                do
                {
                    lk_PreviousNotifyPeripheralsDelegate = lk_NotifyPeripheralsDelegate;
                    // Delegate.Combine returns value itself when the snapshot is null, so the
                    // first subscriber becomes the whole list; subscribing the same handler twice
                    // adds it twice.
                    NotifyPeripheralsDelegate lk_NewNotifyPeripheralsDelegate = (NotifyPeripheralsDelegate)Delegate.Combine(lk_PreviousNotifyPeripheralsDelegate, value);
                    // CompareExchange writes the new list only if the field still equals the
                    // snapshot and always returns what the field held. Example: threads A and B
                    // both read list L; A installs L+a first, so B gets back L+a instead of L,
                    // loops, and combines its handler onto L+a, so neither handler is lost.
                    lk_NotifyPeripheralsDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyPeripheralsDelegate, lk_NewNotifyPeripheralsDelegate, lk_PreviousNotifyPeripheralsDelegate);
                } while (lk_NotifyPeripheralsDelegate != lk_PreviousNotifyPeripheralsDelegate);
            }
            // Same retry loop as add, built around Delegate.Remove instead of Combine.
            remove
            {
                NotifyPeripheralsDelegate lk_NotifyPeripheralsDelegate = mk_NotifyPeripheralsDelegate;
                NotifyPeripheralsDelegate lk_PreviousNotifyPeripheralsDelegate;
                do
                {
                    lk_PreviousNotifyPeripheralsDelegate = lk_NotifyPeripheralsDelegate;
                    // Delegate.Remove drops the last occurrence of value and returns null once the
                    // list is empty, which makes Fire_NotifyPeripherals return false again;
                    // removing a handler that was never added leaves the list unchanged.
                    NotifyPeripheralsDelegate lk_NewNotifyPeripheralsDelegate = (NotifyPeripheralsDelegate)Delegate.Remove(lk_PreviousNotifyPeripheralsDelegate, value);
                    lk_NotifyPeripheralsDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyPeripheralsDelegate, lk_NewNotifyPeripheralsDelegate, lk_PreviousNotifyPeripheralsDelegate);
                } while (lk_NotifyPeripheralsDelegate != lk_PreviousNotifyPeripheralsDelegate);
            }
        }

        /// <summary>
        /// Handlers get a coin index and the device that reported it via Fire_NotifyCoinEscrowed;
        /// subscription uses the same compare-and-swap loop as NotifyPeripherals.
        /// </summary>
        public event NotifyCoinEscrowedDelegate NotifyCoinEscrowed
        {
            add
            {
                NotifyCoinEscrowedDelegate lk_NotifyCoinEscrowedDelegate = mk_NotifyCoinEscrowedDelegate;
                NotifyCoinEscrowedDelegate lk_PreviousNotifyCoinEscrowedDelegate;
                do
                {
                    lk_PreviousNotifyCoinEscrowedDelegate = lk_NotifyCoinEscrowedDelegate;
                    NotifyCoinEscrowedDelegate lk_NewNotifyCoinEscrowedDelegate = (NotifyCoinEscrowedDelegate)Delegate.Combine(lk_PreviousNotifyCoinEscrowedDelegate, value);
                    lk_NotifyCoinEscrowedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyCoinEscrowedDelegate, lk_NewNotifyCoinEscrowedDelegate, lk_PreviousNotifyCoinEscrowedDelegate);
                } while (lk_NotifyCoinEscrowedDelegate != lk_PreviousNotifyCoinEscrowedDelegate);
            }
            remove
            {
                NotifyCoinEscrowedDelegate lk_NotifyCoinEscrowedDelegate = mk_NotifyCoinEscrowedDelegate;
                NotifyCoinEscrowedDelegate lk_PreviousNotifyCoinEscrowedDelegate;
                do
                {
                    lk_PreviousNotifyCoinEscrowedDelegate = lk_NotifyCoinEscrowedDelegate;
                    NotifyCoinEscrowedDelegate lk_NewNotifyCoinEscrowedDelegate = (NotifyCoinEscrowedDelegate)Delegate.Remove(lk_PreviousNotifyCoinEscrowedDelegate, value);
                    lk_NotifyCoinEscrowedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyCoinEscrowedDelegate, lk_NewNotifyCoinEscrowedDelegate, lk_PreviousNotifyCoinEscrowedDelegate);
                } while (lk_NotifyCoinEscrowedDelegate != lk_PreviousNotifyCoinEscrowedDelegate);
            }
        }

        /// <summary>
        /// Handlers get a coin index and the reporting device via Fire_NotifyCoinAccepted; same
        /// lock-free add and remove pattern.
        /// </summary>
        public event NotifyCoinAcceptedDelegate NotifyCoinAccepted
        {
            add
            {
                NotifyCoinAcceptedDelegate lk_NotifyCoinAcceptedDelegate = mk_NotifyCoinAcceptedDelegate;
                NotifyCoinAcceptedDelegate lk_PreviousNotifyCoinAcceptedDelegate;
                do
                {
                    lk_PreviousNotifyCoinAcceptedDelegate = lk_NotifyCoinAcceptedDelegate;
                    NotifyCoinAcceptedDelegate lk_NewNotifyCoinAcceptedDelegate = (NotifyCoinAcceptedDelegate)Delegate.Combine(lk_PreviousNotifyCoinAcceptedDelegate, value);
                    lk_NotifyCoinAcceptedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyCoinAcceptedDelegate, lk_NewNotifyCoinAcceptedDelegate, lk_PreviousNotifyCoinAcceptedDelegate);
                } while (lk_NotifyCoinAcceptedDelegate != lk_PreviousNotifyCoinAcceptedDelegate);
            }
            remove
            {
                NotifyCoinAcceptedDelegate lk_NotifyCoinAcceptedDelegate = mk_NotifyCoinAcceptedDelegate;
                NotifyCoinAcceptedDelegate lk_PreviousNotifyCoinAcceptedDelegate;
                do
                {
                    lk_PreviousNotifyCoinAcceptedDelegate = lk_NotifyCoinAcceptedDelegate;
                    NotifyCoinAcceptedDelegate lk_NewNotifyCoinAcceptedDelegate = (NotifyCoinAcceptedDelegate)Delegate.Remove(lk_PreviousNotifyCoinAcceptedDelegate, value);
                    lk_NotifyCoinAcceptedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyCoinAcceptedDelegate, lk_NewNotifyCoinAcceptedDelegate, lk_PreviousNotifyCoinAcceptedDelegate);
                } while (lk_NotifyCoinAcceptedDelegate != lk_PreviousNotifyCoinAcceptedDelegate);
            }
        }

        /// <summary>
        /// Handlers get a coin index and the reporting device via Fire_NotifyCoinRejected; same
        /// lock-free add and remove pattern.
        /// </summary>
        public event NotifyCoinRejectedDelegate NotifyCoinRejected
        {
            add
            {
                NotifyCoinRejectedDelegate lk_NotifyCoinRejectedDelegate = mk_NotifyCoinRejectedDelegate;
                NotifyCoinRejectedDelegate lk_PreviousNotifyCoinRejectedDelegate;
                do
                {
                    lk_PreviousNotifyCoinRejectedDelegate = lk_NotifyCoinRejectedDelegate;
                    NotifyCoinRejectedDelegate lk_NewNotifyCoinRejectedDelegate = (NotifyCoinRejectedDelegate)Delegate.Combine(lk_PreviousNotifyCoinRejectedDelegate, value);
                    lk_NotifyCoinRejectedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyCoinRejectedDelegate, lk_NewNotifyCoinRejectedDelegate, lk_PreviousNotifyCoinRejectedDelegate);
                } while (lk_NotifyCoinRejectedDelegate != lk_PreviousNotifyCoinRejectedDelegate);
            }
            remove
            {
                NotifyCoinRejectedDelegate lk_NotifyCoinRejectedDelegate = mk_NotifyCoinRejectedDelegate;
                NotifyCoinRejectedDelegate lk_PreviousNotifyCoinRejectedDelegate;
                do
                {
                    lk_PreviousNotifyCoinRejectedDelegate = lk_NotifyCoinRejectedDelegate;
                    NotifyCoinRejectedDelegate lk_NewNotifyCoinRejectedDelegate = (NotifyCoinRejectedDelegate)Delegate.Remove(lk_PreviousNotifyCoinRejectedDelegate, value);
                    lk_NotifyCoinRejectedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyCoinRejectedDelegate, lk_NewNotifyCoinRejectedDelegate, lk_PreviousNotifyCoinRejectedDelegate);
                } while (lk_NotifyCoinRejectedDelegate != lk_PreviousNotifyCoinRejectedDelegate);
            }
        }

        /// <summary>
        /// Handlers get a note index and the reporting device via Fire_NotifyNoteEscrowed; same
        /// lock-free add and remove pattern.
        /// </summary>
        public event NotifyNoteEscrowedDelegate NotifyNoteEscrowed
        {
            add
            {
                NotifyNoteEscrowedDelegate lk_NotifyNoteEscrowedDelegate = mk_NotifyNoteEscrowedDelegate;
                NotifyNoteEscrowedDelegate lk_PreviousNotifyNoteEscrowedDelegate;
                do
                {
                    lk_PreviousNotifyNoteEscrowedDelegate = lk_NotifyNoteEscrowedDelegate;
                    NotifyNoteEscrowedDelegate lk_NewNotifyNoteEscrowedDelegate = (NotifyNoteEscrowedDelegate)Delegate.Combine(lk_PreviousNotifyNoteEscrowedDelegate, value);
                    lk_NotifyNoteEscrowedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyNoteEscrowedDelegate, lk_NewNotifyNoteEscrowedDelegate, lk_PreviousNotifyNoteEscrowedDelegate);
                } while (lk_NotifyNoteEscrowedDelegate != lk_PreviousNotifyNoteEscrowedDelegate);
            }
            remove
            {
                NotifyNoteEscrowedDelegate lk_NotifyNoteEscrowedDelegate = mk_NotifyNoteEscrowedDelegate;
                NotifyNoteEscrowedDelegate lk_PreviousNotifyNoteEscrowedDelegate;
                do
                {
                    lk_PreviousNotifyNoteEscrowedDelegate = lk_NotifyNoteEscrowedDelegate;
                    NotifyNoteEscrowedDelegate lk_NewNotifyNoteEscrowedDelegate = (NotifyNoteEscrowedDelegate)Delegate.Remove(lk_PreviousNotifyNoteEscrowedDelegate, value);
                    lk_NotifyNoteEscrowedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyNoteEscrowedDelegate, lk_NewNotifyNoteEscrowedDelegate, lk_PreviousNotifyNoteEscrowedDelegate);
                } while (lk_NotifyNoteEscrowedDelegate != lk_PreviousNotifyNoteEscrowedDelegate);
            }
        }

        /// <summary>
        /// Handlers get a note index and the reporting device via Fire_NotifyNoteAccepted; same
        /// lock-free add and remove pattern.
        /// </summary>
        public event NotifyNoteAcceptedDelegate NotifyNoteAccepted
        {
            add
            {
                NotifyNoteAcceptedDelegate lk_NotifyNoteAcceptedDelegate = mk_NotifyNoteAcceptedDelegate;
                NotifyNoteAcceptedDelegate lk_PreviousNotifyNoteAcceptedDelegate;
                do
                {
                    lk_PreviousNotifyNoteAcceptedDelegate = lk_NotifyNoteAcceptedDelegate;
                    NotifyNoteAcceptedDelegate lk_NewNotifyNoteAcceptedDelegate = (NotifyNoteAcceptedDelegate)Delegate.Combine(lk_PreviousNotifyNoteAcceptedDelegate, value);
                    lk_NotifyNoteAcceptedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyNoteAcceptedDelegate, lk_NewNotifyNoteAcceptedDelegate, lk_PreviousNotifyNoteAcceptedDelegate);
                } while (lk_NotifyNoteAcceptedDelegate != lk_PreviousNotifyNoteAcceptedDelegate);
            }
            remove
            {
                NotifyNoteAcceptedDelegate lk_NotifyNoteAcceptedDelegate = mk_NotifyNoteAcceptedDelegate;
                NotifyNoteAcceptedDelegate lk_PreviousNotifyNoteAcceptedDelegate;
                do
                {
                    lk_PreviousNotifyNoteAcceptedDelegate = lk_NotifyNoteAcceptedDelegate;
                    NotifyNoteAcceptedDelegate lk_NewNotifyNoteAcceptedDelegate = (NotifyNoteAcceptedDelegate)Delegate.Remove(lk_PreviousNotifyNoteAcceptedDelegate, value);
                    lk_NotifyNoteAcceptedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyNoteAcceptedDelegate, lk_NewNotifyNoteAcceptedDelegate, lk_PreviousNotifyNoteAcceptedDelegate);
                } while (lk_NotifyNoteAcceptedDelegate != lk_PreviousNotifyNoteAcceptedDelegate);
            }
        }

        /// <summary>
        /// Handlers get a note index and the reporting device via Fire_NotifyNoteRejected; same
        /// lock-free add and remove pattern.
        /// </summary>
        public event NotifyNoteRejectedDelegate NotifyNoteRejected
        {
            add
            {
                NotifyNoteRejectedDelegate lk_NotifyNoteRejectedDelegate = mk_NotifyNoteRejectedDelegate;
                NotifyNoteRejectedDelegate lk_PreviousNotifyNoteRejectedDelegate;
                do
                {
                    lk_PreviousNotifyNoteRejectedDelegate = lk_NotifyNoteRejectedDelegate;
                    NotifyNoteRejectedDelegate lk_NewNotifyNoteRejectedDelegate = (NotifyNoteRejectedDelegate)Delegate.Combine(lk_PreviousNotifyNoteRejectedDelegate, value);
                    lk_NotifyNoteRejectedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyNoteRejectedDelegate, lk_NewNotifyNoteRejectedDelegate, lk_PreviousNotifyNoteRejectedDelegate);
                } while (lk_NotifyNoteRejectedDelegate != lk_PreviousNotifyNoteRejectedDelegate);
            }
            remove
            {
                NotifyNoteRejectedDelegate lk_NotifyNoteRejectedDelegate = mk_NotifyNoteRejectedDelegate;
                NotifyNoteRejectedDelegate lk_PreviousNotifyNoteRejectedDelegate;
                do
                {
                    lk_PreviousNotifyNoteRejectedDelegate = lk_NotifyNoteRejectedDelegate;
                    NotifyNoteRejectedDelegate lk_NewNotifyNoteRejectedDelegate = (NotifyNoteRejectedDelegate)Delegate.Remove(lk_PreviousNotifyNoteRejectedDelegate, value);
                    lk_NotifyNoteRejectedDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyNoteRejectedDelegate, lk_NewNotifyNoteRejectedDelegate, lk_PreviousNotifyNoteRejectedDelegate);
                } while (lk_NotifyNoteRejectedDelegate != lk_PreviousNotifyNoteRejectedDelegate);
            }
        }

        /// <summary>
        /// Carries a text message and log level; raised by Fire_NotifyMessage and by LogMessage,
        /// LogError and LogNotification.
        /// </summary>
        public event NotifyMessageDelegate NotifyMessage
        {
            add
            {
                NotifyMessageDelegate lk_NotifyMessageDelegate = mk_NotifyMessageDelegate;
                NotifyMessageDelegate lk_PreviousNotifyMessageDelegate;
                do
                {
                    lk_PreviousNotifyMessageDelegate = lk_NotifyMessageDelegate;
                    NotifyMessageDelegate lk_NewNotifyMessageDelegate = (NotifyMessageDelegate)Delegate.Combine(lk_PreviousNotifyMessageDelegate, value);
                    lk_NotifyMessageDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyMessageDelegate, lk_NewNotifyMessageDelegate, lk_PreviousNotifyMessageDelegate);
                } while (lk_NotifyMessageDelegate != lk_PreviousNotifyMessageDelegate);
            }
            remove
            {
                NotifyMessageDelegate lk_NotifyMessageDelegate = mk_NotifyMessageDelegate;
                NotifyMessageDelegate lk_PreviousNotifyMessageDelegate;
                do
                {
                    lk_PreviousNotifyMessageDelegate = lk_NotifyMessageDelegate;
                    NotifyMessageDelegate lk_NewNotifyMessageDelegate = (NotifyMessageDelegate)Delegate.Remove(lk_PreviousNotifyMessageDelegate, value);
                    lk_NotifyMessageDelegate = System.Threading.Interlocked.CompareExchange(ref mk_NotifyMessageDelegate, lk_NewNotifyMessageDelegate, lk_PreviousNotifyMessageDelegate);
                } while (lk_NotifyMessageDelegate != lk_PreviousNotifyMessageDelegate);
            }
        }

        /// <summary>
        /// Returns false without doing anything when nobody is subscribed, so the caller can tell
        /// whether the poll response reached a handler; otherwise every handler runs synchronously
        /// on the calling thread in subscription order, and an exception from one propagates to the
        /// caller and skips the rest.
        /// </summary>
        protected bool Fire_NotifyPeripherals(whSelPollResponse ae_PollResponse)
        {
            if (mk_NotifyPeripheralsDelegate == null)
            {
                return false;
            }
            mk_NotifyPeripheralsDelegate(ae_PollResponse);
            return true;
        }

        /// <summary>
        /// Same shape as Fire_NotifyPeripherals: false when there is no subscriber, true after all
        /// handlers ran; the device argument lets one handler serve several devices.
        /// </summary>
        protected bool Fire_NotifyCoinEscrowed(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice)
        {
            if (mk_NotifyCoinEscrowedDelegate == null)
            {
                return false;
            }
            mk_NotifyCoinEscrowedDelegate(ai_CoinIndex, ak_ccTalkDevice);
            return true;
        }

        /// <summary>
        /// False with no subscriber, true after passing the coin index and device to every handler.
        /// </summary>
        protected bool Fire_NotifyCoinAccepted(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice)
        {
            if (mk_NotifyCoinAcceptedDelegate == null)
            {
                return false;
            }
            mk_NotifyCoinAcceptedDelegate(ai_CoinIndex, ak_ccTalkDevice);
            return true;
        }

        /// <summary>
        /// False with no subscriber, true after passing the coin index and device to every handler.
        /// </summary>
        protected bool Fire_NotifyCoinRejected(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice)
        {
            if (mk_NotifyCoinRejectedDelegate == null)
            {
                return false;
            }
            mk_NotifyCoinRejectedDelegate(ai_CoinIndex, ak_ccTalkDevice);
            return true;
        }

        /// <summary>
        /// Note counterpart of Fire_NotifyCoinEscrowed, with the same false-when-unsubscribed
        /// result.
        /// </summary>
        protected bool Fire_NotifyNoteEscrowed(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice)
        {
            if (mk_NotifyNoteEscrowedDelegate == null)
            {
                return false;
            }
            mk_NotifyNoteEscrowedDelegate(ai_NoteIndex, ak_ccTalkDevice);
            return true;
        }

        /// <summary>
        /// False with no subscriber, true after passing the note index and device to every handler.
        /// </summary>
        protected bool Fire_NotifyNoteAccepted(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice)
        {
            if (mk_NotifyNoteAcceptedDelegate == null)
            {
                return false;
            }
            mk_NotifyNoteAcceptedDelegate(ai_NoteIndex, ak_ccTalkDevice);
            return true;
        }

        /// <summary>
        /// False with no subscriber, true after passing the note index and device to every handler.
        /// </summary>
        protected bool Fire_NotifyNoteRejected(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice)
        {
            if (mk_NotifyNoteRejectedDelegate == null)
            {
                return false;
            }
            mk_NotifyNoteRejectedDelegate(ai_NoteIndex, ak_ccTalkDevice);
            return true;
        }

        /// <summary>
        /// Unlike LogMessage, this reports through its result whether a subscriber existed and does
        /// not look at mk_Device, so it still delivers messages while mk_Device is null.
        /// </summary>
        protected bool Fire_NotifyMessage(string as_Message, e_LogLevel ae_Level)
        {
            if (mk_NotifyMessageDelegate == null)
            {
                return false;
            }
            mk_NotifyMessageDelegate(as_Message, ae_Level);
            return true;
        }

        #region protected members
        /// <summary>
        /// Starts at the moment of construction; this class only stores it and exposes it through
        /// NextInitTime.
        /// </summary>
        protected DateTime mk_NextInitTime = DateTime.Now;
        #endregion

        /// <summary>
        /// Only keeps the configuration; mk_Device stays null until a derived class assigns it.
        /// </summary>
        internal k_ccTalkDevice(k_cct900Settings.k_DeviceConfig ak_DeviceConfig)
        {
            mk_DeviceConfig = ak_DeviceConfig;
        }

        #region properties
        internal whCcTalkComm Device { get { return mk_Device; } }
        internal k_cct900Settings.k_DeviceConfig DeviceConfig { get { return mk_DeviceConfig; } }
        /// <summary>
        /// Writable so code outside the class can reschedule the next init attempt; nothing here
        /// compares it against the clock.
        /// </summary>
        internal DateTime NextInitTime { get { return mk_NextInitTime; } set { mk_NextInitTime = value; } }
        /// <summary>
        /// Plain read and write access; nothing in this class changes the value.
        /// </summary>
        internal int PollRetryCount { get { return mi_PollRetryCount; } set { mi_PollRetryCount = value; } }
        /// <summary>
        /// Shares the counter that Open and Init update, so an outside reset here affects the value
        /// Init writes back after a category mismatch.
        /// </summary>
        internal int InitRetryCount { get { return mi_InitRetryCount; } set { mi_InitRetryCount = value; } }
        #endregion

        #region helpers
        /// <summary>
        /// Maps a library error code to a fixed English message for display or logging.
        /// </summary>
        internal static string CommErrorString(whCcTalkErrors ae_Error)
        {
            switch (ae_Error)
            {
                // No error yields an empty string, the same as the default branch, so an empty
                // result does not tell a success apart from an unlisted code.
                case whCcTalkErrors.ccTalkErrorNoError: return "";
                case whCcTalkErrors.ccTalkErrorPortNotValid: return "Invalid com port.";
                case whCcTalkErrors.ccTalkErrorPortNotOpen: return "Error opening com port.";
                case whCcTalkErrors.ccTalkErrorMissingDcbCheckEvent: return "Can't setup com port.";
                case whCcTalkErrors.ccTalkErrorPortNotClosed: return "Error closing com port.";
                case whCcTalkErrors.ccTalkErrorUnableToSendDataBlock: return "Error sending data block.";
                case whCcTalkErrors.ccTalkErrorPortAlreadyOpened: return "Port is already opened.";
                case whCcTalkErrors.ccTalkErrorPortClosed: return "Port not open.";
                case whCcTalkErrors.ccTalkErrorNoEchoEvent: return "Missing local echo - most likely a hardware problem.";
                case whCcTalkErrors.ccTalkErrorNoReply: return "Receive timeout.";
                case whCcTalkErrors.ccTalkErrorClosingWithNoEvent: return "Internal library error";
                case whCcTalkErrors.ccTalkErrorCharReceivedFailure: return "Common receive error.";
                case whCcTalkErrors.ccTalkErrorNacFromDevice: return "Negative acknowledge received.";
                case whCcTalkErrors.ccTalkErrorWrongChecksum: return "Wrong checksum.";
                case whCcTalkErrors.ccTalkErrorPollMissed: return "Poll too slow - buffered events lost.";
                case whCcTalkErrors.ccTalkErrorInvalidPayload: return "Wrong data format in response";
                case whCcTalkErrors.ccTalkErrorDestIncorrectAdd: return "Wrong destination address.";
                case whCcTalkErrors.ccTalkErrorRefPointerNotValid: return "Bad ref parameter.";
                case whCcTalkErrors.ccTalkErrorBillRoutingNoBill: return "Bill route: Escrow was empty.";
                case whCcTalkErrors.ccTalkErrorBillRoutingFailed: return "Bill route: Failed to route bill.";
                case whCcTalkErrors.ccTalkErrorCommandNotValidForThisDevice: return "Command not valid for this device";
                case whCcTalkErrors.ccTalkErrorUnknownDeviceType: return "Device not supported";
                case whCcTalkErrors.ccTalkErrorPaymentExceeded: return "Payout exceeded";
                case whCcTalkErrors.ccTalkErrorNoCloneFile: return "A clone file was not loaded.";
                case whCcTalkErrors.ccTalkErrorWrongDataFile: return "The clone file wasn't compatible with the actual device.";
                case whCcTalkErrors.ccTalkErrorOpCanceledByHost: return "A lengthy operation was cancelled by the main application";
                case whCcTalkErrors.ccTalkErrorUnspecified: return "Unspecified error encountered";
                // Any whCcTalkErrors value without its own case falls here.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Overload for coin-side poll events; the whSelPollEvent enum carries selector, validator
        /// and changer members, each mapped to its own text.
        /// </summary>
        internal static string PollErrorString(whSelPollEvent ae_PollEvent)
        {
            switch (ae_PollEvent)
            {
                // The enum's zero value has no named case here and maps to an empty string.
                case 0: return "";
                case whSelPollEvent.ccTalkSelecPollEventRejectCoinNotRecognized: return "Reject: coin not recognized.";
                case whSelPollEvent.ccTalkSelecPollEventRejectCoinInvalid: return "Reject: coin inhibited.";
                case whSelPollEvent.ccTalkSelecPollEventRejectCoinMultipleWindow: return "Reject: follow up coin.";

                // These validator-named members belong to whSelPollEvent, not to whValPollEvent,
                // so they describe coin events even though their names mention the validator.
                case whSelPollEvent.ccTalkValidatorPollEventBusy: return "Device busy.";
                case whSelPollEvent.ccTalkValidatorPollEventCoinNotValidated: return "Coin too slow.";
                case whSelPollEvent.ccTalkValidatorPollEventStringFraud: return "Coin on a string.";

                case whSelPollEvent.ccTalkSelecPollEventCoinAccepted: return "A coin was accepted.";
                case whSelPollEvent.ccTalkSelecPollEventReset: return "Device was reset.";
                case whSelPollEvent.ccTalkSelecPollEventUnknown: return "Unknown event.";

                case whSelPollEvent.ccTalkCoinChangerPollEventReturnLever: return "Return lever pushed.";
                // Each of the sixteen inhibit events has its own enum member, so the coin number
                // in the text comes from the case chosen rather than from arithmetic.
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited1: return "Coin number 1 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited2: return "Coin number 2 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited3: return "Coin number 3 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited4: return "Coin number 4 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited5: return "Coin number 5 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited6: return "Coin number 6 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited7: return "Coin number 7 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited8: return "Coin number 8 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited9: return "Coin number 9 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited10: return "Coin number 10 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited11: return "Coin number 11 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited12: return "Coin number 12 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited13: return "Coin number 13 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited14: return "Coin number 14 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited15: return "Coin number 15 inhibited.";
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited16: return "Coin number 16 inhibited.";

                case whSelPollEvent.ccTalkChangerPollEventPaying: return "Change giver is paying out.";

                case whSelPollEvent.ccTalkChangerPollEventRouteFailure: return "Coin routing error.";
                case whSelPollEvent.ccTalkChangerPollEventCoinasRemoved: return "Coin acceptor was removed from the change giver.";
                case whSelPollEvent.ccTalkChangerPollEventTubeJam: return "Change giver tube is jammed.";
                case whSelPollEvent.ccTalkChangerPollEventROMChksumErr: return "Change giver ROM checksum error.";
                case whSelPollEvent.ccTalkChangerPollEventPossibleCreditedCoinRemoval: return "A credited coin was possibly removed from the change giver.";
                // Unlisted events produce an empty string, like the zero value.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Sorts coin-side poll events into those flagged true and the rest; it lists the same
        /// members as PollErrorString(whSelPollEvent), and anything unlisted is treated as not
        /// dangerous.
        /// </summary>
        internal static bool IsDangerosEvent(whSelPollEvent ae_PollEvent)
        {
            switch (ae_PollEvent)
            {
                case 0: return false;

                case whSelPollEvent.ccTalkSelecPollEventRejectCoinNotRecognized: return true;
                // Contrast with the case above: a coin rejected for being unrecognized is flagged,
                // while a coin rejected because it is inhibited is not.
                case whSelPollEvent.ccTalkSelecPollEventRejectCoinInvalid: return false;
                case whSelPollEvent.ccTalkSelecPollEventRejectCoinMultipleWindow: return true;

                case whSelPollEvent.ccTalkValidatorPollEventBusy: return true;
                case whSelPollEvent.ccTalkValidatorPollEventCoinNotValidated: return true;
                case whSelPollEvent.ccTalkValidatorPollEventStringFraud: return true;

                case whSelPollEvent.ccTalkSelecPollEventCoinAccepted: return false;
                case whSelPollEvent.ccTalkSelecPollEventReset: return false;
                case whSelPollEvent.ccTalkSelecPollEventUnknown: return false;

                // Return lever and the sixteen per-coin inhibit events are all reported as not
                // dangerous.
                case whSelPollEvent.ccTalkCoinChangerPollEventReturnLever: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited1: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited2: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited3: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited4: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited5: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited6: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited7: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited8: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited9: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited10: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited11: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited12: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited13: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited14: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited15: return false;
                case whSelPollEvent.ccTalkCoinChangerPollEventInhibited16: return false;

                // A paying event is flagged, as are all the changer fault events that follow.
                case whSelPollEvent.ccTalkChangerPollEventPaying: return true;

                case whSelPollEvent.ccTalkChangerPollEventRouteFailure: return true;
                case whSelPollEvent.ccTalkChangerPollEventCoinasRemoved: return true;
                case whSelPollEvent.ccTalkChangerPollEventTubeJam: return true;
                case whSelPollEvent.ccTalkChangerPollEventROMChksumErr: return true;
                case whSelPollEvent.ccTalkChangerPollEventPossibleCreditedCoinRemoval: return true;
                // Unlisted values, including future enum members, return false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Overload for bill-side events; the switch has no default branch, so any unlisted value
        /// falls out of it to the empty-string return below.
        /// </summary>
        internal static string PollErrorString(whValPollEvent ae_PollEvent)
        {
            switch (ae_PollEvent)
            {
                case whValPollEvent.ccTalkValidatorPollEventNoteAccepted: return "A Bill was accepted.";
                case whValPollEvent.ccTalkValidatorPollEventReset: return "Device was reset.";
                case whValPollEvent.ccTalkValidatorPollEventUnknown: return "Unknown event.";
                case whValPollEvent.ccTalkValidatorPollEventNothing: return "Nothing to report.";
                case whValPollEvent.ccTalkValidatorPollEventMasterInhibit: return "Master inhibit active.";
                case whValPollEvent.ccTalkValidatorPollEventReturnedNote: return "Bill returned from escrow.";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillValidationFail: return "Invalid bill (due to validation fail).";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillTransportProblem: return "Invalid bill (due to transport problem)";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillOnInhibit: return "Inhibited bill (on protocoll).";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillOnDIPInhibit: return "Inhibited bill (on DIP switches).";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillDuringTransport: return "Bill jammed in transport (unsafe mode).";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillInStacker: return "Bill jammed in stacker.";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillSensor1Blocked: return "Bill pulled backwards.";
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillSensor2Blocked: return "Bill tamper.";
                case whValPollEvent.ccTalkValidatorPollEventDevice_Stacker_OK: return "Stacker OK.";
                case whValPollEvent.ccTalkValidatorPollEventStacker_Removed: return "Stacker removed.";
                case whValPollEvent.ccTalkValidatorPollEventStacker_Inserted: return "Stacker inserted.";
                case whValPollEvent.ccTalkValidatorPollEventStacker_Faulty: return "Stacker faulty.";
                case whValPollEvent.ccTalkValidatorPollEventStacker_Full: return "Stacker full.";
                case whValPollEvent.ccTalkValidatorPollEventStacker_Jammed: return "Stacker jammed.";
                case whValPollEvent.ccTalkValidatorPollEventDeviceJammed: return "Bill jammed in transport (safe mode).";
                case whValPollEvent.ccTalkValidatorPollEventOpto_Fraud_Detected: return "Opto fraud detected.";
                case whValPollEvent.ccTalkValidatorPollEventString_Fraud_Detected: return "String fraud detected.";
                      
                case whValPollEvent.ccTalkValidatorPollEventValidatorBusy: return "Validator is busy.";
                case whValPollEvent.ccTalkValidatorPollEventROMChksumErr: return "ROM Checksum error";
                case whValPollEvent.ccTalkValidatorPollEventMotrSpikeErr: return "One of the motors failed.";
                case whValPollEvent.ccTalkValidatorPollEventInvalidEscrowReq: return "Invalid escrow request.";
                case whValPollEvent.ccTalkValidatorPollEventValidatorDisabled: return "Bill validator disabled by host";

            }
            // Reached for every whValPollEvent value that has no case above.
            return "";
        }

        /// <summary>
        /// Flags bill-side poll events; any value without a case falls out of the switch and
        /// returns false.
        /// </summary>
        internal static bool IsDangerosEvent(whValPollEvent ae_PollEvent)
        {
            switch (ae_PollEvent)
            {
                case whValPollEvent.ccTalkValidatorPollEventNoteAccepted: return false;
                case whValPollEvent.ccTalkValidatorPollEventReset: return false;
                case whValPollEvent.ccTalkValidatorPollEventUnknown: return false;
                case whValPollEvent.ccTalkValidatorPollEventNothing: return false;
                // Master inhibit and a bill returned from escrow are not flagged, and neither are
                // the inhibit rejects further down.
                case whValPollEvent.ccTalkValidatorPollEventMasterInhibit: return false;
                case whValPollEvent.ccTalkValidatorPollEventReturnedNote: return false;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillValidationFail: return true;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillTransportProblem: return true;
                // Bills rejected because they are inhibited by protocol or by DIP switch are not
                // flagged, while validation and transport rejects above are.
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillOnInhibit: return false;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillOnDIPInhibit: return false;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillDuringTransport: return true;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillInStacker: return true;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillSensor1Blocked: return true;
                case whValPollEvent.ccTalkValidatorPollEventRejectingBillSensor2Blocked: return true;
                case whValPollEvent.ccTalkValidatorPollEventDevice_Stacker_OK: return false;
                // Removal and insertion of the stacker are both flagged, while Device_Stacker_OK
                // above is not.
                case whValPollEvent.ccTalkValidatorPollEventStacker_Removed: return true;
                case whValPollEvent.ccTalkValidatorPollEventStacker_Inserted: return true;
                case whValPollEvent.ccTalkValidatorPollEventStacker_Faulty: return true;
                case whValPollEvent.ccTalkValidatorPollEventStacker_Full: return true;
                case whValPollEvent.ccTalkValidatorPollEventStacker_Jammed: return true;
                case whValPollEvent.ccTalkValidatorPollEventDeviceJammed: return true;
                case whValPollEvent.ccTalkValidatorPollEventOpto_Fraud_Detected: return true;
                case whValPollEvent.ccTalkValidatorPollEventString_Fraud_Detected: return true;

                case whValPollEvent.ccTalkValidatorPollEventValidatorBusy: return true;
                case whValPollEvent.ccTalkValidatorPollEventROMChksumErr: return true;
                case whValPollEvent.ccTalkValidatorPollEventMotrSpikeErr: return true;
                case whValPollEvent.ccTalkValidatorPollEventInvalidEscrowReq: return true;
                case whValPollEvent.ccTalkValidatorPollEventValidatorDisabled: return true;
            }
            // Default for all values not listed in the switch.
            return false;
        }
        #endregion

        /// <summary>
        /// Null-safe check, unlike Open and Close, so it can be asked before a derived class has
        /// assigned mk_Device.
        /// </summary>
        internal bool IsOpen { get { return mk_Device != null && mk_Device.IsOpen; } }

        /// <summary>
        /// Opens the port if needed and resets the device; on success the init retry counter goes
        /// back to zero, and on failure it grows by one and false is returned without a reset.
        /// </summary>
        internal virtual bool Open()
        {
            if (!mk_Device.IsOpen)
            {
                // OpenComm is only called when the port is closed, so calling Open on an already
                // open device skips straight to the reset.
                if (mk_Device.OpenComm() != whCcTalkErrors.ccTalkErrorNoError)
                {
                    mi_InitRetryCount++;
                    return false;
                }
            }
            // Runs on every successful path, including when the port was already open; its return
            // value is not checked, so a failed reset still counts as a successful open.
            mk_Device.ResetDevice(100);
            // Cleared only after the port is known to be open, which Init relies on when it
            // restores the counter after a wrong category.
            mi_InitRetryCount = 0;
            return true;
        }

        /// <summary>
        /// Returns true when the port is already closed, otherwise true only if CloseComm reports
        /// no error.
        /// </summary>
        internal bool Close()
        {
            if (!mk_Device.IsOpen)
            {
                return true;
            }
            // A failed close is reported only through the result; the retry counter is untouched.
            return mk_Device.CloseComm() == whCcTalkErrors.ccTalkErrorNoError;
        }

        /// <summary>
        /// Reapplies configuration, opens the port and checks that the device reports the
        /// configured category; returns true only in that case and leaves the port closed on any
        /// false result. The list parameter is not used in this base implementation.
        /// </summary>
        internal virtual bool Init(List<k_ccTalkDevice> ak_ActiveDevices)
        {
            // Port, address and other settings are written while the port is closed, so a changed
            // port number is used by the OpenComm inside Open.
            Close();

            mk_Device.Port = mk_DeviceConfig.mi_Port;
            mk_Device.Address = mk_DeviceConfig.mc_Address;
            mk_Device.ChecksumType = mk_DeviceConfig.me_ChecksumType;
            mk_Device.EncryptionMode = mk_DeviceConfig.me_EncryptionMode;
            // The PIN is set before Open, so it is in place before the reset that Open sends.
            mk_Device.InitPINCode(mk_DeviceConfig.mc_PinCode);

            // Saved because a successful Open clears the counter, which would otherwise hide
            // repeated wrong-category attempts.
            int li_Retry = mi_InitRetryCount;
            if (Open())
            {
                // Category reported by the library after opening is compared with the configured
                // one; only a match completes Init.
                if (mk_Device.Category == mk_DeviceConfig.me_Category)
                {
                    return true;
                }
                // Example: entering with a count of 2, Open succeeds and sets it to 0, then the
                // mismatch sets it to 3; a failed Open would also end at 3 by its own increment,
                // so both failure paths add exactly one.
                mi_InitRetryCount = li_Retry+1;

                k_ResourceManager.RetriveString("IDS_WRONGDEVICE");
                // Logs the category string reported by the device next to the configured category
                // name, at Error level.
                LogMessage(string.Format("Wrong device type found ({0}), expected: {1}",mk_Device.CategoryString,mk_DeviceConfig.me_Category.ToString()), e_LogLevel.Error);
            }
            else
            {
                // Failed open: the library's last error is logged; the counter was already raised
                // by Open.
                LogError();
            }
            // Shared cleanup for both failure paths, so a device of the wrong category is not left
            // with an open port; the CloseComm result is ignored here.
            if (mk_Device.IsOpen)
            {
                mk_Device.CloseComm();
            }
            return false;                             
        }

        /// <summary>
        /// Virtual so derived classes can add shutdown steps; the base version only closes the port
        /// and ignores the result.
        /// </summary>
        internal virtual void Exit()
        {
            Close();
        }

        /// <summary>
        /// Implemented by each concrete driver; the base class never calls it.
        /// </summary>
        internal abstract bool SetPaused(bool ab_Paused);

        /// <summary>
        /// Implemented by each concrete driver; the Fire_* methods and the poll helpers above are
        /// the pieces available to it.
        /// </summary>
        internal abstract bool PollDevice();

        /// <summary>
        /// Implemented by each concrete driver with an accept flag and an index; the base class
        /// never calls it.
        /// </summary>
        internal abstract void Route(bool ab_Accept, int ai_Index);


        /// <summary>
        /// Silently drops the message when nobody subscribed or when mk_Device is still null, and
        /// returns nothing, unlike Fire_NotifyMessage.
        /// </summary>
        protected void LogMessage(string as_Message, e_LogLevel ae_LogLevel)
        {
            if (mk_NotifyMessageDelegate != null && mk_Device!=null)
            {
                mk_NotifyMessageDelegate(as_Message, ae_LogLevel);
            }
        }

        /// <summary>
        /// Logs the text of mk_Device.LastError at Error level; mk_Device must already be assigned.
        /// </summary>
        protected void LogError()
        {
            LogMessage(mk_Device.LastError.ToString(), e_LogLevel.Error);
        }

        /// <summary>
        /// Same text source as LogError but sent at Info level.
        /// </summary>
        protected void LogNotification()
        {
            LogMessage(mk_Device.LastError.ToString(), e_LogLevel.Info);
        }
    }
}
