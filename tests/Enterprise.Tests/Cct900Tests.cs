using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using cct900;
using KioskHost;
using MSXML2;
using whCcTalkCommunication;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The ccTalk device plug-in (001) driven by the kiosk host stand-in over simulated devices.</summary>
    public class Cct900Tests : IDisposable
    {
        /// <summary>
        /// The settings file is read from the test binaries' folder, so it has to be copied next to
        /// them.
        /// </summary>
        static readonly string Settings = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "cct900.xml" );
        readonly k_SiteCashHost host = new k_SiteCashHost( new k_Logfile() );
        whSimulatedDevice coins, notes;
        k_cct900 device;

        public Cct900Tests()
        {
            // Every test starts with an empty simulated bus; the no-answer test relies on this
            // because it never connects a device.
            whSimulatedBus.Clear();
        }

        public void Dispose()
        {
            // Settings-only tests never activate the plug-in, and some never create it, so
            // deactivation is only attempted on an active device.
            if( device != null && device.Active )
                device.Deactivate();
            whSimulatedBus.Clear();
        }

        /// <summary>Both example devices on the bus, the plug-in started and the devices taking money.</summary>
        void Start()
        {
            // The trailing values are the channel values in order: Insert(0) pays 0.5 and
            // Insert(2) pays 2. On the note device, Insert(0) is 5 and Insert(2) is 20.
            coins = whSimulatedBus.Connect( 1, 2, whCcTalkCategory.CoinAcceptor, 0.5, 1, 2 );
            notes = whSimulatedBus.Connect( 1, 40, whCcTalkCategory.BillValidator, 5, 10, 20 );
            device = host.AddCct900( Settings );
            // Activation returns before the devices are ready. They take money only once the
            // plug-in has cleared both master inhibits, so wait up to 5 s for that.
            device.Activate();
            Assert.True( SpinWait.SpinUntil( () => !coins.MasterInhibit && !notes.MasterInhibit, 5000 ) );
        }

        static string SaveXml( k_cct900 plugin )
        {
            // The plug-in saves into a fresh <cct900/> root, and the text of the whole document is
            // returned so that two saves can be compared as strings.
            var doc = new DOMDocument();
            doc.loadXML( "<cct900/>" );
            plugin.Save( doc.documentElement );
            return doc.xml;
        }

        [Fact]
        public void LifeCycleStartsPausesAndStopsPolling()
        {
            Start();
            Assert.True( device.Active );
            device.PauseDevice = true;
            Assert.True( SpinWait.SpinUntil( () => coins.MasterInhibit && notes.MasterInhibit, 3000 ) );
            coins.Insert( 0 ); // inhibited: given back, not credited after the resume
            notes.Insert( 0 );
            device.PauseDevice = false;
            Assert.True( SpinWait.SpinUntil( () => !coins.MasterInhibit && !notes.MasterInhibit, 3000 ) );
            coins.Insert( 2 );
            // Only the coin inserted after the resume counts, so the balance is 2 and not 2 + 0.5
            // + 5.
            Assert.True( host.WaitFor( 2m, 5000 ) );
            Assert.Equal( 2m, host.Balance );
            // Inserts made while paused show up only in Returned, never in Credited.
            Assert.Equal( new[] { 0 }, coins.Returned.ToArray() );
            Assert.Equal( new[] { 0 }, notes.Returned.ToArray() );
            device.Deactivate();
            Assert.False( device.Active );
            device.ShutDown();
            Assert.Contains( host.Logfile.Messages, m => m.Text.Contains( "successfully initialized" ) );
        }

        [Fact]
        public void CoinsAndNotesArePaidInAndInhibitedChannelsRejected()
        {
            Start();
            coins.Insert( 0 );
            Assert.True( host.WaitFor( 0.5m, 5000 ) );
            coins.Insert( 3 ); // channel 4 is disabled in the settings
            coins.Insert( 2 );
            Assert.True( host.WaitFor( 2.5m, 5000 ) );
            Assert.Equal( 2.5m, host.Balance );
            // Channel 3 was rejected, so the balance is 0.5 + 2 = 2.5 from channels 0 and 2 only.
            Assert.Equal( new[] { 0, 2 }, coins.Credited.ToArray() );
        }

        [Fact]
        public void EscrowedNoteIsAcceptedOrReturned()
        {
            Start();
            notes.Insert( 2 );
            // An escrowed note counts towards Escrowed, not Balance, until it is accepted. It is
            // held at index 0.
            Assert.True( host.WaitUntil( () => host.Escrowed == 20m, 5000 ) );
            Assert.Equal( 1, device.CoinCount );
            Assert.Equal( 20m, device.GetCoinValue( 0 ) );
            device.AcceptAll();
            Assert.True( host.WaitFor( 20m, 5000 ) );

            notes.Insert( 0 );
            // 25 is the earlier 20 plus this note's 5, so the host's escrow figure is not reset to
            // zero by AcceptAll.
            Assert.True( host.WaitUntil( () => host.Escrowed == 25m, 5000 ) );
            device.RejectAll();
            // A rejected note goes back to the bus and leaves escrow; the balance stays at the 20
            // already accepted.
            Assert.True( SpinWait.SpinUntil( () => notes.Returned.Contains( 0 ) && device.CoinCount == 0, 5000 ) );
            Assert.Equal( 20m, host.Balance );
            // With nothing in escrow, index 0 is out of range and the plug-in reports it as a
            // Win32Exception.
            Assert.Throws<Win32Exception>( () => device.GetCoinValue( 0 ) );
        }

        [Fact]
        public void SettingsAreSavedAndLoadedBack()
        {
            device = new k_cct900();
            device.LoadDefaultSettings();
            // Default settings leave the plug-in disabled and save no device element.
            Assert.False( device.Enabled );
            Assert.DoesNotContain( "<device", SaveXml( device ) );

            device = host.AddCct900( Settings );
            Assert.True( device.Enabled );
            string saved = SaveXml( device );
            var doc = new DOMDocument();
            Assert.True( doc.loadXML( saved ) );
            var copy = new k_cct900();
            copy.Load( doc.documentElement );
            // Round trip: a fresh plug-in loaded from the saved XML saves exactly the same text.
            Assert.Equal( saved, SaveXml( copy ) );
            Assert.Equal( "20 euro", copy.GetChannelDescription( 3, 2 ) );
            Assert.True( copy.EscrowEnabled );
        }

        [Fact]
        public void ConfigDialogChangesComeBackToThePlugin()
        {
            device = host.AddCct900( Settings );
            bool peripheralOpened = false;
            // ShowConfigDialog is modal and blocks this thread. The Windows Forms timer ticks
            // inside the dialog's message loop, so the test drives the dialog from there. Stopping
            // the timer first makes it run once.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += ( s, e ) =>
            {
                timer.Stop();
                var dialog = Application.OpenForms.OfType<k_MainConfigDlg>().Single();
                Form coinForm = dialog.OpenDevice( dialog.DeviceConfigs[0] );
                Assert.IsType<k_ValidationDeviceForm>( coinForm );
                coinForm.Controls.Find( "textBox_Address", true )[0].Text = "7";
                ( (Button)coinForm.Controls.Find( "button_Ok", true )[0] ).PerformClick();
                Form peripheralForm = dialog.OpenDevice( dialog.AddDevice( whCcTalkCategory.Peripheral ) );
                peripheralOpened = peripheralForm is k_PeripheralDeviceForm;
                ( (Button)peripheralForm.Controls.Find( "button_Ok", true )[0] ).PerformClick();
                dialog.Close();
            };
            timer.Start();
            device.ShowConfigDialog( 0, "EUR", 2, 0, null );
            // This is checked after the modal call returns, once dialog.Close in the tick has
            // ended the loop.
            Assert.True( peripheralOpened );
            string saved = SaveXml( device );
            Assert.Contains( "<deviceaddress>7</deviceaddress>", saved );
            Assert.Contains( "<peripheral ", saved );
            Assert.Equal( 4, device.GetCategory( 3 ) );
        }

        [Fact]
        public void PeripheralWhoseStoredSettingsMatchNoEntryIsSavedWithTheFirstEntries()
        {
            device = host.AddCct900( Settings );
            // An exception from the OK click is caught inside the tick and asserted afterwards.
            // The finally closes the dialog so that ShowConfigDialog still returns.
            Exception error = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += ( s, e ) =>
            {
                timer.Stop();
                var dialog = Application.OpenForms.OfType<k_MainConfigDlg>().Single();
                var peripheral = dialog.AddDevice( whCcTalkCategory.Peripheral );
                // The address and anti-pin value set here match no entry in the form; the
                // assertions below expect both saved as 0.
                peripheral.mk_PeripheralSettings = new k_cct900Settings.k_DeviceConfig.k_PeripheralSettings { mc_PeripheralAddress = 9, me_AntiPinSetting = (whAntiPinSetting)5 };
                Form peripheralForm = dialog.OpenDevice( peripheral );
                try { ( (Button)peripheralForm.Controls.Find( "button_Ok", true )[0] ).PerformClick(); }
                catch (Exception ex) { error = ex; }
                finally { dialog.Close(); }
            };
            timer.Start();
            device.ShowConfigDialog( 0, "EUR", 2, 0, null );
            Assert.Null( error );
            string saved = SaveXml( device );
            Assert.Contains( "peripheral-address=\"0\"", saved );
            Assert.Contains( "anti-pin=\"0\"", saved );
        }

        [Fact]
        public void HtmlAndScriptInformation()
        {
            device = host.AddCct900( Settings );
            Assert.Equal( "1 euro", device.GetCoinHtmlString( 2 ) );
            Assert.True( device.IsCoinEnabled( 3 ) );
            Assert.False( device.IsCoinEnabled( 4 ) );
            Assert.Equal( "10 euro", device.GetChannelHtmlString( 2, 2 ) );
            Assert.False( device.IsChannelImageTagAvailable( 2, 2 ) );
            // Index 17 is past the configured coins and throws.
            Assert.Throws<Win32Exception>( () => device.GetCoinHtmlString( 17 ) );
            Assert.Throws<Win32Exception>( () => device.GetChannelDescription( 1, 3 ) );
            Assert.Equal( "cct900", device.ScriptDeviceName );
            Assert.Equal( "ccTalk coin and note devices", device.DeviceName );
            Assert.Equal( "Cannot initialize Device", device.StringFromErrorCode( 11 ) );

            // The unique temporary folder ends in "/" because the lines below append relative
            // paths to it by plain concatenation.
            string basePath = Path.Combine( Path.GetTempPath(), "cct900-" + Guid.NewGuid().ToString( "N" ) ) + "/";
            device.BasePath = basePath;
            // Without the snippet file, an error text is returned instead of throwing.
            Assert.StartsWith( "<b>config error", device.HtmlDialogSnippet );
            Directory.CreateDirectory( basePath + "SiteCash/html" );
            File.WriteAllText( basePath + "SiteCash/html/cct900dlg.hsn", "<div>coins</div>" );
            Assert.Equal( "<div>coins</div>", device.HtmlDialogSnippet );
            Directory.Delete( basePath, true );
        }

        [Fact]
        public void DeviceThatDoesNotAnswerGivesItsError()
        {
            // No device is on the bus, so activation fails and logs the code-11 text followed by
            // the ccTalk no-reply error.
            device = host.AddCct900( Settings );
            device.Activate();
            Assert.True( SpinWait.SpinUntil( () => host.Logfile.Messages.Any( m => m.Text.StartsWith( "Cannot initialize Device" ) ), 5000 ) );
            Assert.Contains( host.Logfile.Messages, m => m.Text == "ccTalkErrorNoReply" );
            device.Deactivate();
            Assert.False( device.Active );
        }
    }
}
