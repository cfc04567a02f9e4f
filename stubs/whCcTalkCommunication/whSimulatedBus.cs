// Part of the whCcTalkCommunication stand-in: the simulated ccTalk devices that its classes talk
// to. A host or test puts a device on a port and address, inserts coins or notes, and reads what
// the device credited or returned (an inhibited device returns what is inserted at once).
using System;
using System.Collections.Generic;

namespace whCcTalkCommunication
{
    public static class whSimulatedBus
    {
        /// <summary>The serial ports COM1 to COM32.</summary>
        public const int PortCount = 32;

        static readonly Dictionary<string, whSimulatedDevice> mk_Devices = new Dictionary<string, whSimulatedDevice>();

        /// <summary>Puts a device of the category on the bus; values are in currency units per channel.</summary>
        public static whSimulatedDevice Connect(int ai_Port, byte ac_Address, whCcTalkCategory ae_Category, params double[] ar_Values)
        {
            whSimulatedDevice lk_Device = new whSimulatedDevice(ae_Category, ar_Values);
            lock (mk_Devices)
                mk_Devices[ai_Port + ":" + ac_Address] = lk_Device;
            return lk_Device;
        }

        /// <summary>Takes every device off the bus; devices still open stop answering.</summary>
        public static void Clear()
        {
            lock (mk_Devices)
            {
                foreach (whSimulatedDevice lk_Device in mk_Devices.Values)
                    lk_Device.Connected = false;
                mk_Devices.Clear();
            }
        }

        internal static whSimulatedDevice Find(int ai_Port, byte ac_Address)
        {
            whSimulatedDevice lk_Device;
            lock (mk_Devices)
                return mk_Devices.TryGetValue(ai_Port + ":" + ac_Address, out lk_Device) ? lk_Device : null;
        }
    }

    public class whSimulatedDevice
    {
        readonly Queue<KeyValuePair<int, bool>> mk_Inserted = new Queue<KeyValuePair<int, bool>>();

        internal whSimulatedDevice(whCcTalkCategory ae_Category, double[] ar_Values)
        {
            Category = ae_Category;
            Connected = true;
            Manufacturer = "Simulated";
            ProductCode = "SIM-" + ae_Category;
            SoftwareRevision = "1.0";
            SerialNumber = 1;
            CurrencyId = "EU";
            for (int i = 0; i < ar_Values.Length && i < 16; i++)
                Values[i] = ar_Values[i];
            Reset();
        }

        public whCcTalkCategory Category { get; private set; }
        /// <summary>False once the device is taken off the bus: it no longer answers.</summary>
        public bool Connected { get; set; }
        public string Manufacturer { get; set; }
        public string ProductCode { get; set; }
        public string SoftwareRevision { get; set; }
        public uint SerialNumber { get; set; }
        public string CurrencyId { get; set; }
        public readonly double[] Values = new double[16];

        public bool MasterInhibit { get; set; }
        public bool EscrowEnabled { get; set; }
        /// <summary>The inhibit-status bits: true where the channel is enabled.</summary>
        public readonly bool[] Inhibit = new bool[16];
        public whAntiPinSetting AntiPin { get; set; }
        public whEscrowState EscrowFlaps { get; set; }
        /// <summary>The channel of the note held in escrow, or -1.</summary>
        public int EscrowIndex { get; internal set; }
        /// <summary>Channels the device took in (coins accepted, notes stacked), in order.</summary>
        public readonly List<int> Credited = new List<int>();
        /// <summary>Channels given back: notes from escrow, coins and notes inserted while inhibited.</summary>
        public readonly List<int> Returned = new List<int>();
        internal readonly List<whValPollResponse> Events = new List<whValPollResponse>();

        /// <summary>Power-up state: all channels inhibited, master inhibit on, nothing held.</summary>
        internal void Reset()
        {
            lock (this)
            {
                MasterInhibit = true;
                for (int i = 0; i < 16; i++)
                    Inhibit[i] = false;
                EscrowIndex = -1;
                Events.Clear();
                mk_Inserted.Clear();
            }
        }

        /// <summary>
        /// A coin or note of the channel (0 to 15) is put in: taken, or returned at once while
        /// inhibited (master or channel); the next poll reports it.
        /// </summary>
        public void Insert(int ai_Channel)
        {
            if (ai_Channel < 0 || ai_Channel > 15)
                throw new ArgumentOutOfRangeException("ai_Channel");
            lock (this)
            {
                bool lb_Accept = !MasterInhibit && Inhibit[ai_Channel];
                if (!lb_Accept)
                    Returned.Add(ai_Channel);
                mk_Inserted.Enqueue(new KeyValuePair<int, bool>(ai_Channel, lb_Accept));
            }
        }

        /// <summary>The inserted channels not yet polled, each with whether the device took it.</summary>
        internal List<KeyValuePair<int, bool>> TakeInserted(int ai_Max)
        {
            List<KeyValuePair<int, bool>> lk_Taken = new List<KeyValuePair<int, bool>>();
            lock (this)
                while (lk_Taken.Count < ai_Max && mk_Inserted.Count > 0)
                    lk_Taken.Add(mk_Inserted.Dequeue());
            return lk_Taken;
        }
    }
}
