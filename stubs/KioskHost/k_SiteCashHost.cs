// Part of the kiosk host stand-in: the kiosk's payment system (SiteCash) as the plug-ins see it:
// it creates a device or payment gateway plug-in, loads its settings, initialises it with the log
// file (and, for a gateway, the SiteCash object with the kiosk object and the card reader), and
// keeps the balance from the plug-in's payment events.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;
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
    
        /// <summary>The gateway transactions completed: id, error text, amount, HRESULT.</summary>
        public readonly List<object[]> Transactions = new List<object[]>();
        /// <summary>The pages a gateway asked the kiosk to show (null: close the dialog).</summary>
        public readonly List<string> Navigations = new List<string>();
        /// <summary>The HTML dialogs the plug-ins asked the kiosk to close.</summary>
        public readonly List<string> ClosedDialogs = new List<string>();

        /// <summary>
        /// Creates the card-payment gateway plug-in on the kiosk's UI thread (its results come
        /// back through that thread's message loop), loads the settings file (none: defaults) and
        /// initialises it with the SiteCash object.
        /// </summary>
        public SiteCashPlugin.k_BraleZo AddBraleZo(string as_SettingsFile)
        {
            SiteCashPlugin.k_BraleZo lk_Plugin = null;
            Exception lk_Error = null;
            ManualResetEvent lk_Ready = new ManualResetEvent(false);
            Thread lk_Thread = new Thread(() =>
            {
                try
                {
                    lk_Plugin = new SiteCashPlugin.k_BraleZo();
                    if (as_SettingsFile != null)
                    {
                        DOMDocument lk_Doc = new DOMDocument();
                        if (!lk_Doc.load(as_SettingsFile))
                            throw new ArgumentException("cannot read " + as_SettingsFile);
                        lk_Plugin.Load(lk_Doc.documentElement);
                    }
                    lk_Plugin.OnTransactionComplete += (id, card, text, amount, hr) =>
                    {
                        lock (mk_Lock)
                        {
                            Transactions.Add(new object[] { id, text, amount, hr });
                            if (hr == 0)
                                Balance += amount;
                            Monitor.PulseAll(mk_Lock);
                        }
                    };
                    lk_Plugin.OnGatewayNavigate += (url, dialog, terminate) => { lock (mk_Lock) { Navigations.Add(url); Monitor.PulseAll(mk_Lock); } };
                    lk_Plugin.Init(CreateSiteCash(), Logfile);
                }
                catch (Exception e)
                {
                    lk_Error = e;
                }
                lk_Ready.Set();
                if (lk_Error == null)
                    Application.Run();
            }) { IsBackground = true, Name = "KioskUI" };
            lk_Thread.SetApartmentState(ApartmentState.STA);
            lk_Thread.Start();
            lk_Ready.WaitOne();
            if (lk_Error != null)
                throw lk_Error;
            return lk_Plugin;
        }

        /// <summary>The SiteCash object: the kiosk object, the device list with the card reader, the currency.</summary>
        object CreateSiteCash()
        {
            object lk_CardReader = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "ScriptDeviceName", a => "CreditCard" } });
            object lk_Devices = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "GetEnumerator", a => new object[] { lk_CardReader }.GetEnumerator() } });
            object lk_Addresses = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "GetEnumerator", a => new object[] { "127.0.0.1" }.GetEnumerator() } });
            object lk_Network = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "FullyQualifiedDomainName", a => Dns.GetHostName() },
                { "InternetAddresses", a => lk_Addresses } });
            object lk_UI = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "CloseHtmlDialogs", a => { lock (mk_Lock) ClosedDialogs.Add((string)a[0]); return null; } } });
            object lk_GarmeVan = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "GarmeVanUI", a => lk_UI },
                { "Network", a => lk_Network },
                { "ComputerName", a => Environment.MachineName },
                { "ComputerGUID", a => "{00000000-0000-0000-0000-000000000001}" } });
            object lk_Formatter = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "ISOCode", a => Currency } });
            return k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "GarmeVan", a => lk_GarmeVan },
                { "Devices", a => lk_Devices },
                { "CreateCurrencyFormatter", a => lk_Formatter } });
        }

        /// <summary>The kiosk's currency (ISO code).</summary>
        public string Currency = "EUR";
    }
}
