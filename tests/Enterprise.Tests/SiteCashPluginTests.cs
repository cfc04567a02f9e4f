using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Windows.Forms;
using BraleZoGateway;
using KioskHost;
using MSXML2;
using SiteCashPlugin;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The card-payment gateway plug-in (027) driven by the kiosk host stand-in against the gateway stand-in.</summary>
    public class SiteCashPluginTests : IDisposable
    {
        /// <summary>
        /// The HRESULT E_FAIL (0x80004005) as a signed int, the code the host records for a failed
        /// debit.
        /// </summary>
        const int E_FAIL = -2147467259;
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own gateway on a free port
        /// with fresh calls and approval state.
        /// </summary>
        readonly k_Gateway gateway = new k_Gateway( JsonRpcTests.FreePort() );
        readonly k_SiteCashHost host = new k_SiteCashHost( new k_Logfile() );
        readonly k_CreditCardInfo visa = new k_CreditCardInfo { Number = "4111111111111111", Year = 2030, Month = 7, FirstName = "Ada", LastName = "Kiosk", CardType = 1, CVCode = "123" };
        k_BraleZo plugin;

        public void Dispose()
        {
            gateway.Dispose();
        }

        /// <summary>The plug-in with its settings pointed at the gateway stand-in, plus the given settings.</summary>
        k_BraleZo Start( string settings = "" )
        {
            string file = Path.GetTempFileName();
            // PollUrl fills both 3-D Secure settings. The extra settings go last inside the root.
            File.WriteAllText( file, string.Format( "<bralezo><merchant-id>kiosk</merchant-id><gateway-url>{0}</gateway-url>"
                + "<secure3d-poll-url>{1}</secure3d-poll-url><secure3d-url>{1}</secure3d-url>{2}</bralezo>", gateway.PayUrl, gateway.PollUrl, settings ) );
            plugin = host.AddBraleZo( file );
            File.Delete( file );
            return plugin;
        }

        object[] Debit( decimal amount, int id )
        {
            // The debit completes on another thread, so the count is taken first and then watched
            // for up to 20 s.
            int before = host.Transactions.Count;
            plugin.DebitCard( visa, amount, id );
            Assert.True( host.WaitUntil( () => host.Transactions.Count > before, 20000 ) );
            // A row holds id, status text, amount and result code, in that order.
            return host.Transactions.Last();
        }

        static string SaveXml( k_BraleZo plugin )
        {
            var doc = new DOMDocument();
            doc.loadXML( "<bralezo/>" );
            plugin.Save( doc.documentElement );
            return doc.xml;
        }

        [Fact]
        public void InitBuildsTheProxyOfTheConfiguredApiVersion()
        {
            Start();
            Debit( 1m, 1 );
            Start( "<api-version>4</api-version>" );
            Debit( 1m, 2 );
            // With no api-version the plug-in calls the 5.0 action; version 4 calls the older
            // action.
            Assert.Equal( new[] { "http://bralezo.com/5.0/2009/11/5.0.0/RequestNoCardRead", "http://bralezo.com/2002/2/RequestNoCardRead" }, gateway.Calls.ToArray() );
        }

        [Fact]
        public void DebitCardIsRefusedUnlessTheGatewayApproves()
        {
            Start( "<merchant-cat-enabled>true</merchant-cat-enabled><merchant-cat>kiosk %computername%</merchant-cat>" );
            object[] refused = Debit( 12.5m, 7 );
            Assert.Equal( 7, refused[0] );
            Assert.Equal( "Declined (5)", refused[1] );
            Assert.Equal( E_FAIL, refused[3] );
            Assert.Equal( 0m, host.Balance );

            gateway.Approve();
            object[] paid = Debit( 12.5m, 8 );
            Assert.Equal( 0, paid[3] );
            Assert.Equal( 12.5m, paid[2] );
            Assert.Equal( 12.5m, host.Balance );
            Assert.Contains( "creditcard-progress", host.ClosedDialogs );
        }

        [Fact]
        public void ThreeDSecureNavigatesToTheBankPollsAndCompletes()
        {
            Start( "<secure3d-enabled>true</secure3d-enabled>" );
            gateway.Approve();
            plugin.DebitCard( visa, 30m, 3 );
            Assert.True( host.WaitUntil( () => host.Navigations.Count > 0, 20000 ) );
            // The host is sent a query string. The test acts as the customer and posts PaReq and
            // MD to the ACS address.
            var page = HttpUtility.ParseQueryString( host.Navigations[0] );
            Assert.Equal( gateway.PollUrl, page["TermUrl"] );
            using( var customer = new WebClient() )
                customer.UploadString( page["UrlACS"], "PaReq=" + page["PaReq"] + "&MD=" + page["MD"] );
            Assert.True( host.WaitUntil( () => host.Transactions.Count > 0, 20000 ) );
            Assert.Equal( "Approved (0)", host.Transactions[0][1] );
            Assert.Equal( 30m, host.Balance );
            Assert.Contains( "http://bralezo.com/5.0/2009/11/5.0.0/CompletePay3DS", gateway.Calls );
            // After completion the host is navigated to null.
            Assert.Null( host.Navigations.Last() );
        }

        [Fact]
        public void ThreeDSecureEndsAfterItsTimeout()
        {
            // The 3-D Secure step ends on its own within Debit's 20 s wait, without a
            // CompletePay3DS call.
            Start( "<secure3d-enabled>true</secure3d-enabled><secure3d-timeout>1</secure3d-timeout>" );
            gateway.Approve();
            object[] result = Debit( 30m, 4 );
            Assert.Equal( "Transaction terminated because of timeout", result[1] );
            Assert.Equal( E_FAIL, result[3] );
            Assert.DoesNotContain( "http://bralezo.com/5.0/2009/11/5.0.0/CompletePay3DS", gateway.Calls );
        }

        [Fact]
        public void SettingsAreSavedLoadedAndChangedInTheDialog()
        {
            var defaults = new k_BraleZo();
            defaults.LoadDefaultSettings();
            Assert.Contains( "<api-version>5</api-version>", SaveXml( defaults ) );

            Start( "<visa>false</visa><cv-code-enabled>true</cv-code-enabled>" );
            string saved = SaveXml( plugin );
            var copy = new k_BraleZo();
            var doc = new DOMDocument();
            Assert.True( doc.loadXML( saved ) );
            copy.Load( doc.documentElement );
            // Saving, loading and saving again must give the same XML.
            Assert.Equal( saved, SaveXml( copy ) );

            // ShowConfigDialog is modal and blocks this thread, so a WinForms timer on the same
            // message loop fills in the dialog and confirms it. The timer stops first so it acts
            // only once.
            var timer = new Timer { Interval = 200 };
            timer.Tick += ( s, e ) =>
            {
                timer.Stop();
                var dialog = Application.OpenForms.OfType<k_BraleZoConfig>().Single();
                dialog.Controls.Find( "textBox_MerchantId", true )[0].Text = "shop-42";
                ( (Button)dialog.Controls.Find( "button_Ok", true )[0] ).PerformClick();
            };
            timer.Start();
            copy.ShowConfigDialog( 0 );
            Assert.Contains( "<merchant-id>shop-42</merchant-id>", SaveXml( copy ) );
        }

        [Fact]
        public void CapabilitiesFollowTheSettings()
        {
            // With Visa and dancard off, Amex, MasterCard and Diners remain, in this order.
            Start( "<visa>false</visa><dancard>false</dancard>" );
            Assert.Equal( "3C Communications - BraleZo", plugin.DisplayName );
            Assert.Equal( new object[] { CreditCardLib.e_CreditCardType.e_Amex, CreditCardLib.e_CreditCardType.e_MasterCard, CreditCardLib.e_CreditCardType.e_DinersClub },
                ( (System.Collections.ArrayList)plugin.CreditCards ).ToArray() );
            Assert.False( plugin.get_ServiceEnabled( 5 ) );
            plugin.set_ServiceEnabled( 5, true );
            Assert.True( plugin.get_ServiceEnabled( 5 ) );

            // Under api-version 4, service 3 stays off even when it is set.
            Start( "<api-version>4</api-version>" );
            plugin.set_ServiceEnabled( 3, true );
            Assert.False( plugin.get_ServiceEnabled( 3 ) );
        }

        [Fact]
        public void ShutdownWaitsForTheRunningTransactionAndDropsTheQueued()
        {
            Start();
            gateway.Delay = 1000;
            plugin.DebitCard( visa, 1m, 1 );
            plugin.DebitCard( visa, 2m, 2 );
            plugin.DebitCard( visa, 3m, 3 );
            // Each gateway call takes 1000 ms, so the first debit is still running. Shutdown
            // returns after it completes, and the two queued debits never reach the gateway.
            plugin.Shutdown();
            Assert.Single( host.Transactions );
            Assert.Equal( 1, host.Transactions[0][0] );
            Assert.Single( gateway.Calls );
        }
    }
}
