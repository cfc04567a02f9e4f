// Part of the kiosk host stand-in: the kiosk's payment system (SiteCash) as the device plug-ins
// see it: it creates a device, loads its settings, initialises it with the log file, and keeps
// the balance from the device's payment events.
using System;
using System.Threading;
using MSXML2;

namespace KioskHost
{
    public class k_SiteCashHost
    {
        readonly object mk_Lock = new object();

        public k_SiteCashHost(k_Logfile ak_Logfile)
        {
            Logfile = ak_Logfile;
        }

        public k_Logfile Logfile { get; private set; }
        /// <summary>The money paid in so far.</summary>
        public decimal Balance { get; private set; }
        /// <summary>The money held in escrow so far.</summary>
        public decimal Escrowed { get; private set; }

        /// <summary>
        /// Creates the ccTalk device plug-in with the settings file (its root element holds the
        /// device elements; none: the defaults) and initialises it.
        /// </summary>
        public cct900.k_cct900 AddCct900(string as_SettingsFile)
        {
            cct900.k_cct900 lk_Device = new cct900.k_cct900();
            lk_Device.BasePath = AppDomain.CurrentDomain.BaseDirectory;
            if (as_SettingsFile == null)
                lk_Device.LoadDefaultSettings();
            else
            {
                DOMDocument lk_Doc = new DOMDocument();
                if (!lk_Doc.load(as_SettingsFile))
                    throw new ArgumentException("cannot read " + as_SettingsFile);
                lk_Device.Load(lk_Doc.documentElement);
            }
            lk_Device.OnInpayment += Inpayment;
            lk_Device.OnEscrowed += amount => { lock (mk_Lock) { Escrowed += amount; Monitor.PulseAll(mk_Lock); } };
            lk_Device.Init(this, Logfile, 0);
            return lk_Device;
        }

        void Inpayment(decimal ak_Amount)
        {
            lock (mk_Lock)
            {
                Balance += ak_Amount;
                Monitor.PulseAll(mk_Lock);
            }
        }

        /// <summary>Waits until the balance has reached the amount; false after the timeout.</summary>
        public bool WaitFor(decimal ak_Balance, int ai_TimeoutMs)
        {
            return WaitUntil(() => Balance >= ak_Balance, ai_TimeoutMs);
        }

        /// <summary>Waits until a payment event makes the condition true; false after the timeout.</summary>
        public bool WaitUntil(Func<bool> ak_Condition, int ai_TimeoutMs)
        {
            DateTime ldt_End = DateTime.UtcNow.AddMilliseconds(ai_TimeoutMs);
            lock (mk_Lock)
            {
                while (!ak_Condition())
                {
                    int li_Left = (int)(ldt_End - DateTime.UtcNow).TotalMilliseconds;
                    if (li_Left <= 0)
                        return false;
                    Monitor.Wait(mk_Lock, li_Left);
                }
                return true;
            }
        }
    }
}
