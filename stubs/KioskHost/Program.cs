// The kiosk host stand-in as a program: the one short example that does the kiosk's part for a
// plug-in: it creates the plug-in's class (the managed class, as COM creation is not available
// here), initialises it with the host objects and drives its jobs.
//   KioskHost.exe cct900 [settings.xml]
//   KioskHost.exe bralezo
//   KioskHost.exe siteremote [USER PASSWORD]   (the remote client service at SrcServiceAddress; runs until its input ends)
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
                case "bralezo":
                    return RunBraleZo(lk_Logfile);
                case "siteremote":
                    return RunSiteRemote(lk_Logfile, args.Length > 2 ? args[1] : null, args.Length > 2 ? args[2] : null);
                default:
                    Console.Error.WriteLine("usage: KioskHost.exe cct900 [settings.xml] | bralezo | siteremote [USER PASSWORD]");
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
    
        /// <summary>
        /// Starts the gateway stand-in on a free local port, points the plug-in's settings at it,
        /// charges a card and prints the gateway's answer (the stand-in refuses payments).
        /// </summary>
        static int RunBraleZo(k_Logfile ak_Logfile)
        {
            System.Net.Sockets.TcpListener lk_Free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            lk_Free.Start();
            int li_Port = ((System.Net.IPEndPoint)lk_Free.LocalEndpoint).Port;
            lk_Free.Stop();
            using (BraleZoGateway.k_Gateway lk_Gateway = new BraleZoGateway.k_Gateway(li_Port))
            {
                string ls_Settings = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(ls_Settings, string.Format("<bralezo><merchant-id>kiosk</merchant-id><validation-code>secret</validation-code>"
                    + "<gateway-url>{0}</gateway-url><secure3d-poll-url>{1}</secure3d-poll-url><secure3d-url>{1}</secure3d-url></bralezo>", lk_Gateway.PayUrl, lk_Gateway.PollUrl));
                k_SiteCashHost lk_Host = new k_SiteCashHost(ak_Logfile);
                SiteCashPlugin.k_BraleZo lk_Plugin = lk_Host.AddBraleZo(ls_Settings);
                System.IO.File.Delete(ls_Settings);
                lk_Plugin.DebitCard(new k_CreditCardInfo { Number = "4111111111111111", Year = 2030, Month = 12, FirstName = "Ada", LastName = "Kiosk", CardType = 1 }, 12.5m, 1);
                bool lb_Done = lk_Host.WaitUntil(() => lk_Host.Transactions.Count > 0, 30000);
                lk_Plugin.Shutdown();
                foreach (object[] lk_Transaction in lk_Host.Transactions)
                    Console.WriteLine("transaction {0}: {1} ({2})", lk_Transaction[0], lk_Transaction[1], (int)lk_Transaction[3] == 0 ? "paid" : "not paid");
                return lb_Done ? 0 : 1;
            }
        }

        /// <summary>
        /// Registers the machine with the account when one is given (as the plug-in's registration
        /// page does), starts the remote-management plug-in, raises a log message and the screen
        /// saver's events, and stops it when its standard input ends (the plug-in runs the
        /// service's jobs meanwhile); the remote client service (SrcServiceAddress in
        /// KioskHost.exe.config) receives them.
        /// </summary>
        static int RunSiteRemote(k_Logfile ak_Logfile, string as_User, string as_Password)
        {
            if (as_User != null)
            {
                using (var lk_Registration = new Dralevio.Longinus.Client.Service.k_ServiceClientBase<Dralevio.Longinus.Client.Service.IClientRegistration>())
                    lk_Registration.Face.Register(as_User, as_Password, "www.remote-portal.example", 8086, Environment.MachineName, "", "", "", "", "", "", "example",
                        Dralevio.Longinus.Common.Contracts.Service.ClientProductFeatures.Siteremote, "", true);
            }
            string ls_Directory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GarmeVan");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(ls_Directory, "Config"));
            k_GarmeVanHost lk_Host = new k_GarmeVanHost(ls_Directory, ak_Logfile);
            SiteRemoteDll.SiteRemote lk_Plugin = lk_Host.AddSiteRemote(null);
            Console.WriteLine("registered: {0}, service: {1}", lk_Plugin.IsRegistered, lk_Plugin.UserServiceUrl);
            lk_Plugin.Run();
            object lk_None = null;
            ak_Logfile.Write(1001, 40, "Example", "a message for the remote log", ref lk_None);
            lk_Host.ScreenSaver.Fire<GarmeVanRuntimeLib._IScreenSaverEvents>(s => s.OnScreenSaverBegin());
            lk_Host.ScreenSaver.Fire<GarmeVanRuntimeLib._IScreenSaverEvents>(s => s.OnScreenSaverEnd());
            while (Console.In.ReadLine() != null)
            {
            }
            lk_Plugin.Stop();
            lk_Plugin.Uninitialize();
            return lk_Plugin.IsRegistered ? 0 : 1;
        }
    }
}
