using System;
using System.Reflection;
using System.ServiceModel;
using Dralevio.Common;
using Dralevio.Common.Text;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Common.Blackboard.StC;
using Dralevio.Longinus.Common.Contracts.Service;
using QuaraFen.ScreensaverConfig;
using QuaraFen.ScreensaverConfig.ViewModels;
using SrcService;
using Unity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The screen-saver configuration program's view models (022; its WPF views don't run here)
    /// against the remote client service stand-in on a free port, which the program's setting
    /// SrcServiceAddress names; the container holds the string table as the program's module
    /// registers it.
    /// </summary>
    public class ScreensaverConfigTests : IDisposable
    {
        /// <summary>The program's domain: its configuration names the service stand-in on a free port (Mono reads the settings once).</summary>
        static readonly Lazy<AppDomain> configDomain = new Lazy<AppDomain>(() =>
        {
            string address = "net.tcp://127.0.0.1:" + JsonRpcTests.FreePort() + "/SrcService";
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            setup.ConfigurationFile = QuaraFenSharedTests.WriteTemp("<configuration><appSettings><add key=\"" + k_SrcServiceAddress.SettingName + "\" value=\"" + address + "\" /></appSettings></configuration>");
            return AppDomain.CreateDomain("screensaverconfig", null, setup);
        });

        static void InProgram(string test)
        {
            configDomain.Value.SetData("test", test);
            configDomain.Value.DoCallBack(RunInProgram);
        }

        static void RunInProgram()
        {
            using (var test = new ScreensaverConfigTests(new Uri(k_SrcServiceAddress.Base).Port))
            {
                try { typeof(ScreensaverConfigTests).GetMethod((string)AppDomain.CurrentDomain.GetData("test"), BindingFlags.NonPublic | BindingFlags.Instance).Invoke(test, null); }
                catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
            }
        }

        k_SrcService service;
        readonly IUnityContainer container = new UnityContainer();

        public ScreensaverConfigTests()
        {
        }

        ScreensaverConfigTests(int port)
        {
            service = new k_SrcService(port);
            service.Accounts["kiosk"] = "secret";
            container.RegisterInstance(new StringTableLocator().StringTable);
        }

        public void Dispose()
        {
            if (service != null)
                service.Dispose();
        }

        [Fact]
        public void RegisterSendsTheFormAndReplacesAnExistingNameWhenAsked() { InProgram("Register"); }

        void Register()
        {
            service.ServerMachines.Add("LOBBY");
            var form = container.Resolve<RegisterViewModel>();
            Assert.Equal("www.remote-portal.example", form.ServerName);
            form.MachineName = "LOBBY";
            form.UserName = "kiosk";
            form.Password = "secret";
            form.Street = "Main Street";
            form.StreetNo = "5";
            form.City = "Springfield";
            form.ZipCode = "12345";
            form.Country = "United States";
            form.State = "Ohio";
            form.Comments = "in the hall";

            // 201: the view asks whether to replace the machine and registers again with replace.
            Assert.Equal(201, Assert.Throws<FaultException<int>>(() => form.Register(false)).Detail);
            Assert.False(service.Registered);
            form.Register(true);
            Assert.Equal("LOBBY", service.MachineName);
            Assert.Equal("www.remote-portal.example", service.ServerName);
            Assert.Equal(8086, service.ServerPort);
            Assert.Equal(ClientProductFeatures.Siteremote, service.Features);
            Assert.Equal(new[] { "Main Street 5", "Springfield", "12345", "Ohio", "United States", "", "in the hall" }, service.Address);

            // The state box of a country without states holds a placeholder, which is not sent.
            form.Country = "France";
            form.State = container.Resolve<IStringTable>()["SelectStateNRDrp"];
            form.Register(false);
            Assert.Equal("", service.Address[3]);

            // Any other fault: the view shows the service's text.
            form.Password = "wrong";
            var refused = Assert.Throws<FaultException<int>>(() => form.Register(false));
            Assert.Equal(104, refused.Detail);
            Assert.Equal("Wrong user name or password.", refused.Message);
        }

        [Fact]
        public void UnregisterEndsTheRegistrationAndLocalDataIsRemovedWhenTheServerHasNone() { InProgram("Unregister"); }

        void Unregister()
        {
            service.Register("kiosk", "secret", "portal.example", 8086, "LOBBY", "", "", "", "", "", "", "1.0", ClientProductFeatures.Siteremote, "", false);
            var form = container.Resolve<UnregisterViewModel>();
            Assert.True(form.ReadRegistration());
            form.UserName = "kiosk";
            form.Password = "secret";
            form.Unregister();
            Assert.False(service.Registered);
            // MainView's refresh now shows the registration form.
            Assert.False(form.ReadRegistration());

            // 115: the server has no registration of this machine; what is left here is removed.
            service.SetItem(k_ClassPath<MachineInfo.Name>.FN, new r_Expirable("LOBBY"));
            service.SetItem(k_ClassPath<TeamInfo.Name>.FN, new r_Expirable("kiosk"));
            Assert.Equal(115, Assert.Throws<FaultException<int>>(() => form.Unregister()).Detail);
            form.RemoveRegistrationData();
            r_Expirable item;
            Assert.False(service.TryGetItem(k_ClassPath<MachineInfo.Name>.FN, out item));
            Assert.False(service.TryGetItem(k_ClassPath<TeamInfo.Name>.FN, out item));
        }

        [Fact]
        public void MainViewShowsTheNoServiceScreenWhenTheServiceIsNotThere() { InProgram("NoService"); }

        void NoService()
        {
            service.Dispose();
            service = null;
            Assert.Null(container.Resolve<UnregisterViewModel>().ReadRegistration());
        }
    }
}
