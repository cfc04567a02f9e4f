// The kiosk host stand-in as a program: the one short example that does the kiosk's part for a
// plug-in: it creates the plug-in's class (the managed class, as COM creation is not available
// here), initialises it with the host objects and drives its jobs.
//   KioskHost.exe cct900 [settings.xml]
using System;
using System.Threading;
using whCcTalkCommunication;

namespace KioskHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string ls_PlugIn = args.Length > 0 ? args[0] : "";
            k_Logfile lk_Logfile = new k_Logfile { Echo = true };
            switch (ls_PlugIn)
            {
                case "cct900":
                    return RunCct900(args.Length > 1 ? args[1] : "cct900.xml", lk_Logfile);
                default:
                    Console.Error.WriteLine("usage: KioskHost.exe cct900 [settings.xml]");
                    return 2;
            }
        }

        /// <summary>
        /// Puts a coin acceptor and a bill validator on the simulated ccTalk bus where the
        /// settings expect them, starts the device, inserts a coin and a note, accepts the
        /// escrowed note and shuts down.
        /// </summary>
        static int RunCct900(string as_Settings, k_Logfile ak_Logfile)
        {
            whSimulatedDevice lk_Coins = whSimulatedBus.Connect(1, 2, whCcTalkCategory.CoinAcceptor, 0.5, 1, 2);
            whSimulatedDevice lk_Notes = whSimulatedBus.Connect(1, 40, whCcTalkCategory.BillValidator, 5, 10, 20);
            k_SiteCashHost lk_Host = new k_SiteCashHost(ak_Logfile);
            cct900.k_cct900 lk_Device = lk_Host.AddCct900(as_Settings);
            lk_Device.Activate();
            // The devices take money once the plug-in has initialised them.
            SpinWait.SpinUntil(() => !lk_Coins.MasterInhibit && !lk_Notes.MasterInhibit, 5000);
            lk_Coins.Insert(1);
            bool lb_Done = lk_Host.WaitFor(1m, 5000);
            lk_Notes.Insert(1);
            lb_Done &= lk_Host.WaitUntil(() => lk_Host.Escrowed >= 10m, 5000);
            lk_Device.AcceptAll();
            lb_Done &= lk_Host.WaitFor(11m, 5000);
            lk_Device.ShutDown();
            Console.WriteLine("balance: {0}", lk_Host.Balance);
            return lb_Done ? 0 : 1;
        }
    }
}
