using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Dralevio.Common;
using Dralevio.Common.Components;
using Dralevio.Common.Text;
using Dralevio.Configuration;
using Dralevio.Configuration.Manager;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The root name and namespace must match the Arguments element inside the Loader config, or
    /// the settings do not deserialize.
    /// </summary>
    [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
    public class ProbeArguments
    {
        [XmlElement("Greeting")]
        public string Greeting;
    }

    [ComponentConfigurationType(typeof(ProbeArguments))]
    public class ProbeComponent : k_Component<ProbeArguments>, IActivatable
    {
        /// <summary>
        /// Static and shared by every host a test builds. Checks through it see whichever
        /// ProbeComponent was initialized last.
        /// </summary>
        public static ProbeComponent Last;
        public bool IsActive { get; private set; }
        public string Greeting { get { return mk_Settings.Greeting; } }
        public override void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
        {
            base.Initialize(ak_SvLocator, ak_Arguments);
            // Published only after the base initialization has run.
            Last = this;
        }
        public void Activate() { IsActive = true; }
        public void Deactivate() { IsActive = false; }
    }

    public class FailingComponent : k_Component<object>
    {
        public override void Initialize(IServiceLocator ak_SvLocator, object ak_Arguments)
        {
            // Throws from Initialize so the loader's failure reporting can be exercised.
            throw new InvalidOperationException("cannot start");
        }
    }

    public class MailSettings
    {
        public string Server;
        public int Port;
    }

    /// <summary>
    /// A program's side of the component framework: a global service table and an event broker,
    /// a loader fed with a Loader config, and the locator that the components get.
    /// </summary>
    public class ComponentHost
    {
        public readonly k_GlobalServiceTable Table = new k_GlobalServiceTable();
        public readonly k_EventBroker Broker = new k_EventBroker();
        public readonly k_ComponentLoader Loader;
        public readonly k_NestedServiceLocator Locator;

        /// <summary>
        /// The loader is created before the locator it needs, and the locator is handed to it
        /// afterwards. The table registers itself and the broker so components can find both
        /// through the locator.
        /// </summary>
        public ComponentHost(string as_Components, string as_SetId = "Main")
        {
            Loader = new k_ComponentLoader(Broker, null);
            Locator = new k_NestedServiceLocator(Table);
            Locator.AddServiceLocator(new k_ComponentSetServiceLocator(Loader, as_SetId, true));
            Loader.ServiceLocator = Locator;
            Table.RegisterService(Table, typeof(IGlobalServiceTable));
            Table.RegisterService(Broker, typeof(IEventBroker));
            var ids = new List<string>();
            // Takes every Component Id, with either quote style, from the given XML. All of them
            // become one comma-separated set named by as_SetId.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(as_Components, "Component Id=['\"]([^'\"]+)"))
                ids.Add(m.Groups[1].Value);
            Loader.LoadConfiguration(new StringReader(
                "<Loader.config xmlns='" + k_Constants.ConfigurationNamespace + "'><Components>" + as_Components +
                "</Components><ComponentSets><Set Id='" + as_SetId + "'><Add Components='" + string.Join(",", ids) +
                "'/></Set></ComponentSets></Loader.config>"));
        }

        /// <summary>
        /// Provides a Date resolver and a Product substitution. The string-table and macro tests
        /// depend on it.
        /// </summary>
        public const string MacroMap =
            "<Component Id='MacroMap' Type='Dralevio.Common.Text.k_StringMacroMapComponent, Dralevio.Common'><Arguments>" +
            "<Resolvers><Resolver Name='Date' Type='Dralevio.Common.Text.k_DateTimeMacroResolver, Dralevio.Common'/></Resolvers>" +
            "<Substitutions><Substitutions><Substitution Name='Product' Value='Kiosk'/></Substitutions></Substitutions></Arguments></Component>";
    }

    public class DralevioCommonTests
    {
        internal static string TempDir()
        {
            // A fresh, uniquely named directory per call keeps tests apart. It is not deleted
            // here.
            string dir = Path.Combine(Path.GetTempPath(), "dralevio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void LoaderCreatesConfiguredComponentsActivatesTheSetAndReportsFailures()
        {
            var host = new ComponentHost(
                "<Component Id=\"Probe\" Type=\"Enterprise.Tests.ProbeComponent, Enterprise.Tests\"><Arguments><Greeting>hello</Greeting></Arguments></Component>");
            int fired = 0;
            host.Broker.AddHandler(k_ComponentLoader.ActivateSetEventName, (s, e) => fired++);
            host.Loader.ActivateSet("Main");

            Assert.Equal(1, fired);
            Assert.Equal("Main", host.Loader.ActiveSetId);
            Assert.True(ProbeComponent.Last.IsActive);
            Assert.Equal("hello", ProbeComponent.Last.Greeting);
            Assert.Same(ProbeComponent.Last, Assert.Single(host.Loader.ActiveComponents));

            var failing = new ComponentHost(
                "<Component Id=\"Probe\" Type=\"Enterprise.Tests.ProbeComponent, Enterprise.Tests\"/>" +
                "<Component Id=\"Broken\" Type=\"Enterprise.Tests.FailingComponent, Enterprise.Tests\"/>");
            failing.Broker.AddHandler(k_ComponentLoader.ActivateSetEventName, (s, e) => fired++);
            var error = Assert.Throws<k_ComponentLoaderException>(() => failing.Loader.ActivateSet("Main"));
            Assert.Contains("FailingComponent", error.Message);
            Assert.IsType<InvalidOperationException>(Assert.Single(error.ExceptionList));
            // Still 1: a failed ActivateSet does not raise the activation event. The exception
            // lists the single InvalidOperationException.
            Assert.Equal(1, fired);
            Assert.True(ProbeComponent.Last.IsActive);

            var unknown = new ComponentHost(
                "<Component Id=\"Probe\" Type=\"Enterprise.Tests.ProbeComponent, Enterprise.Tests\"/>" +
                "<Component Id=\"Missing\" Type=\"Enterprise.Tests.NoSuchComponent, Enterprise.Tests\"/>");
            error = Assert.Throws<k_ComponentLoaderException>(() => unknown.Loader.ActivateSet("Main"));
            Assert.IsType<TypeLoadException>(Assert.Single(error.ExceptionList));
            // After a type that cannot be loaded, the set id still reads "Main". The failure is
            // reported as one TypeLoadException.
            Assert.Equal("Main", unknown.Loader.ActiveSetId);
            Assert.True(ProbeComponent.Last.IsActive);
        }

        [Fact]
        public void ServicesAreFoundThroughTheGlobalTableAndTheActiveComponentSet()
        {
            var host = new ComponentHost(ComponentHost.MacroMap);
            // Before the set is activated, none of its services are found.
            Assert.Null(host.Locator.Find<IStringMacroMap>());
            host.Loader.ActivateSet("Main");

            var map = host.Locator.FindThrow<IStringMacroMap>();
            Assert.Same(map, host.Table.FindService(typeof(IStringMacroMap)));
            Assert.Same(map, new k_ComponentSetServiceLocator(host.Loader, "Main", false).FindService(typeof(IStringMacroMap)));
            Assert.Same(host.Broker, new k_ServiceHelper(host.Locator).EventBroker);
            // The active component's map is already registered for IStringMacroMap, so a second
            // registration is refused.
            Assert.False(host.Table.TryRegisterService(new k_StringMacroMap(), typeof(IStringMacroMap)));

            // Activating this set makes the component services unavailable. Find returns null and
            // GetStringMacroMap throws.
            host.Loader.ActivateSet("WellKnownSet::Null");
            Assert.Null(host.Locator.FindService(typeof(IStringMacroMap)));
            Assert.Throws<k_ServiceMissingException>(() => host.Locator.GetStringMacroMap());
        }

        [Fact]
        public void StringTableAnswersByIdAndNameInTheActiveLanguageWithFallback()
        {
            string file = Path.Combine(TempDir(), "Test.strings");
            File.WriteAllText(file,
                "<Strings><String Id='1000' Name='Greeting'><Text Lcid='1033'>Hello</Text><Text Lcid='1031'>Hallo</Text></String>" +
                "<String Id='1001'><Text Lcid='1033'>Only English</Text></String>" +
                "<String Id='1002'><Text Lcid='1031'>Willkommen bei $(Product)</Text></String></Strings>");
            var host = new ComponentHost(ComponentHost.MacroMap +
                "<Component Id='Strings' Type='Dralevio.Common.Text.k_StringTableComponent, Dralevio.Common'><Arguments><Loaders>" +
                "<Loader Type='Dralevio.Common.Text.k_XmlStringLoader, Dralevio.Common' Parameter='" + file + "'/></Loaders></Arguments></Component>");
            host.Loader.ActivateSet("Main");

            var table = host.Locator.FindThrow<IStringTable>();
            // 1031 is active. Id 1001 has only a 1033 text and falls back to it. It is asked twice
            // to show repeated lookups answer the same.
            table.ActiveLcid = 1031;
            Assert.Equal("Hallo", table.Load(1000));
            Assert.Equal("Hallo", table["Greeting"]);
            Assert.Equal("Hello", table.Load(1000, 1033));
            Assert.Equal("Only English", table[1001]);
            Assert.Equal("Only English", table[1001]);
            // $(Product) is expanded through the MacroMap component of the same set.
            Assert.Equal("Willkommen bei Kiosk", table.Load(1002));
            // An unknown id returns a placeholder text instead of throwing.
            Assert.Equal("Missing String {ID: 4711}", table.Load(4711));
            string text;
            Assert.False(table.TryLoad("NoSuchName", out text));
        }

        [Fact]
        public void MacroMapComponentExpandsThroughItsResolvers()
        {
            var host = new ComponentHost(ComponentHost.MacroMap);
            host.Loader.ActivateSet("Main");
            var map = (k_StringMacroMap)host.Locator.FindThrow<IStringMacroMap>();
            var table = new k_StringTable();
            table.Add(7, 1033, "seven");
            table.AddName("Seven", 7);
            table.ActiveLcid = 1033;
            map.AddDynamicMapping("Sid", new k_StringTableMacroResolver(table));
            map.AddDynamicMapping("Sn", new k_NameStringTableMacroResolver(table));
            map.AddDynamicMapping("Upper", (string name, string parameter, out string value) => { value = parameter.ToUpperInvariant(); return true; }, false);

            // Unknown macros stay as written. The Upper mapping receives the text after the colon
            // as its parameter.
            Assert.Equal(DateTime.UtcNow.Year + " Kiosk ABC seven seven $(Unknown)",
                map.Expand("$(Date:year) $(Product) $(Upper:abc) $(Sid:7) $(Sn:Seven) $(Unknown)"));
            // "product" in lower case still expands, so names match regardless of case. A string
            // with only unknown macros is not expandable.
            Assert.True(map.IsExpandable("x $(product)"));
            Assert.False(map.IsExpandable("x $(Unknown)"));
        }

        [Fact]
        public void EnvironmentDescriptionExpandsPathMacros()
        {
            var env = new k_EnvironmentDescription();
            // Only a trailing '/' is trimmed. The backslashes stay as written.
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + @"\Code\", env.ExpandPath(@"$(AppPath)\Code\"));
            Assert.Equal(Path.GetTempPath().TrimEnd('/') + "/x", env.ExpandPath("$(Temp)/x"));
            Assert.Equal(Environment.GetEnvironmentVariable("HOME") + "|$(StorageDirectory)", env.ExpandPath("$(HOME)|$(StorageDirectory)"));
            Assert.Equal(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, env.ExpandPath("$(ConfigFilePath)"));
            // %Name% forms, as the player's default idle image is written; Mono's common documents
            // folder is Documents under %PUBLIC%.
            Assert.Equal(Environment.GetEnvironmentVariable("HOME") + "/x %Unknown%", env.ExpandPath("%HOME%/x %Unknown%"));
            // PUBLIC is process-wide, so the old value is saved and restored in finally for the
            // other tests.
            string ls_Public = Environment.GetEnvironmentVariable("PUBLIC");
            Environment.SetEnvironmentVariable("PUBLIC", "/srv/public");
            try
            {
                // A fresh instance is created after PUBLIC is changed.
                Assert.Equal(@"/srv/public/Documents\QuaraFen\QuaraFen.png", new k_EnvironmentDescription().ExpandPath(@"%CommonDocuments%\QuaraFen\QuaraFen.png"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PUBLIC", ls_Public);
            }
        }

        [Fact]
        public void ConfigurationComponentsLoadAndSaveConfigurationFiles()
        {
            string dir = TempDir();
            string appFile = Path.Combine(dir, "app.xml"), dataFile = Path.Combine(dir, "data.xml");
            // <Other/> has no declaration. The write below must still keep it in the file.
            File.WriteAllText(appFile, "<configuration><Mail><Server>mx</Server><Port>25</Port></Mail><Other/></configuration>");
            const string element = "<Elements><Element Path='configuration/Mail' Type='Enterprise.Tests.MailSettings, Enterprise.Tests'/></Elements>";
            var host = new ComponentHost(
                "<Component Id='Config' Type='Dralevio.Common.k_ConfigurationManagerComponent, Dralevio.Common'><Arguments><Configurations>" +
                "<Configuration Name='App'>" + element + "<Readers><Reader Parameters='" + appFile + "'/></Readers><Writer Parameters='" + appFile +
                "'/></Configuration></Configurations></Arguments></Component>" +
                "<Component Id='Files' Type='Dralevio.Common.k_ConfigFileManagerComponent, Dralevio.Common'><Arguments><Configurations>" +
                "<Configuration Name='Data'><FileName>" + dataFile + "</FileName><Backups>2</Backups>" + element + "</Configuration></Configurations></Arguments></Component>");
            host.Loader.ActivateSet("Main");

            var mail = host.Locator.GetConfigurationElement<MailSettings>("App", "configuration/Mail");
            Assert.Equal("mx", mail.Server);
            // The returned element is the live object. Changing it and calling Write persists the
            // change.
            mail.Port = 587;
            host.Locator.FindThrow<IConfigurationManager>().GetConfiguration("App").Write();
            Assert.Contains("<Port>587</Port>", File.ReadAllText(appFile));
            Assert.Contains("<Other", File.ReadAllText(appFile));

            k_Configuration data = host.Locator.FindThrow<IConfigFileManager>().GetConfiguration("Data");
            // data.xml does not exist yet, and the element is null at this point.
            Assert.Null(data.GetElement<MailSettings>("configuration/Mail"));
            data.AddElementDeclaration("configuration/Mail", typeof(MailSettings));
            File.WriteAllText(dataFile, "<configuration><Mail><Server>one</Server></Mail></configuration>");
            data.Reload();
            data.GetElement<MailSettings>("configuration/Mail").Server = "two";
            // With Backups set to 2, the content read before ("one") is kept as backup 1.
            data.Write();
            data.Reload();
            Assert.Equal("two", data.GetElement<MailSettings>("configuration/Mail").Server);
            Assert.Contains("<Server>one</Server>", File.ReadAllText(dataFile + ".backup.1"));
        }

        [Fact]
        public void MortarCodeIsCompiledAtStartAndItsEntryPointRunsAfterActivateSet()
        {
            string dir = TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "Code"));
            File.WriteAllText(Path.Combine(dir, "Code", "Entry.cs"),
                "using Dralevio.Common.Components; namespace Mortar { public static class Entry { " +
                "public static void Start(IServiceLocator l) { ((IEventBroker)l.FindService(typeof(IEventBroker))).FireEvent(\"MortarRan\", null, null); } } }");
            var host = new ComponentHost(
                "<Component Id='Mortar' Type='Dralevio.Common.Components.k_MortarCodeCompiler, Dralevio.Common'><Arguments>" +
                "<OutputName>" + Path.Combine(dir, "Mortar.dll") + "</OutputName><CodeDirectory>" + Path.Combine(dir, "Code") + "</CodeDirectory>" +
                "<CompileSwitches>-lib:" + AppDomain.CurrentDomain.BaseDirectory + "</CompileSwitches>" +
                "<EntryPointType>Mortar.Entry</EntryPointType><EntryPointName>Start</EntryPointName></Arguments></Component>");
            int ran = 0;
            host.Broker.AddHandler("MortarRan", (s, e) => ran++);
            // Asserts the entry point has not run when the activation event fires. After
            // ActivateSet it must have run exactly once.
            host.Broker.AddHandler(k_ComponentLoader.ActivateSetEventName, (s, e) => Assert.Equal(0, ran));
            host.Loader.ActivateSet("Main");

            Assert.True(File.Exists(Path.Combine(dir, "Mortar.dll")));
            Assert.Equal(1, ran);
        }
    }
}
