// Part of the kiosk host stand-in: the kiosk object (GarmeVanRuntimeLib.IGarmeVan and its later
// versions) as the remote-management plug-in (025) reaches it: its log file, screen saver and
// session activity events, configuration, XML saving, start settings, script host and commands.
// It creates the plug-in, hands it its configuration and initialises it.
using System;
using System.Collections.Generic;
using System.IO;
using GarmeVanRuntimeLib;
using MSXML2;

namespace KioskHost
{
    public class k_GarmeVanHost
    {
        public k_GarmeVanHost(string as_Directory, k_Logfile ak_Logfile)
        {
            Directory = as_Directory;
            Logfile = ak_Logfile;
            ConfigPath = Path.Combine(as_Directory, "Config", "GarmeVan.skcfg");
            object lk_Config = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "Path", a => ConfigPath } });
            object lk_Xml = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "SaveDocument", a => { ((IXMLDOMDocument)a[1]).save(a[0]); return null; } } });
            object lk_StartSettings = k_ComObject.Create(new Dictionary<string, Func<object[], object>> {
                { "ConfigPath", a => ConfigPath },
                { "set_ConfigPath", a => ConfigPath = (string)a[0] } });
            var lk_Members = new Dictionary<string, Func<object[], object>> {
                { "Logfile", a => Logfile },
                { "ScreenSaver", a => ScreenSaver },
                { "Config", a => lk_Config },
                { "XML", a => lk_Xml },
                { "StartSettings", a => lk_StartSettings },
                { "ScriptDispatch", a => new k_Script() },
                { "GarmeVanDirectory", a => Directory },
                { "FindConnectionPoint", a => { IConnectionPointOut(a); return null; } } };
            foreach (string ls_Command in new[] { "Restart", "Quit", "Reset", "Logout", "ShutdownWindows", "RebootWindows", "LogoffWindows", "SaveLocalConfig" })
            {
                string ls_Name = ls_Command;
                lk_Members.Add(ls_Name, a => { lock (Commands) Commands.Add(ls_Name); return null; });
            }
            GarmeVan = k_ComObject.Create(lk_Members);
        }

        void IConnectionPointOut(object[] ak_Args)
        {
            Guid lk_Interface = (Guid)ak_Args[0];
            System.Runtime.InteropServices.ComTypes.IConnectionPoint lk_Point;
            SessionActivity.FindConnectionPoint(ref lk_Interface, out lk_Point);
            ak_Args[1] = lk_Point;
        }

        public string Directory { get; private set; }
        public k_Logfile Logfile { get; private set; }
        /// <summary>The kiosk object (IGarmeVan5) to hand to a plug-in.</summary>
        public object GarmeVan { get; private set; }
        /// <summary>The configuration the kiosk starts with (its start settings).</summary>
        public string ConfigPath { get; set; }
        /// <summary>The kiosk's commands called so far (Restart, Quit, ...).</summary>
        public readonly List<string> Commands = new List<string>();
        public readonly k_EventSource ScreenSaver = new k_EventSource(typeof(_IScreenSaverEvents));
        public readonly k_EventSource SessionActivity = new k_EventSource(typeof(SiteRemoteDllLib._ISessionActivityEvents));

        /// <summary>
        /// Creates the remote-management plug-in, loads its part of the configuration
        /// (&lt;siteremote&gt;&lt;heatmap enabled="true"&gt;&lt;url&gt;…&lt;/url&gt;&lt;/heatmap&gt;&lt;/siteremote&gt;,
        /// none: the defaults) and initialises it (it waits for the remote client service).
        /// </summary>
        public SiteRemoteDll.SiteRemote AddSiteRemote(string as_PluginXml)
        {
            var lk_Plugin = new SiteRemoteDll.SiteRemote();
            if (as_PluginXml != null)
            {
                DOMDocument lk_Doc = new DOMDocument();
                lk_Doc.loadXML(as_PluginXml);
                ((SiteRemoteDll.SiteRemoteData)lk_Plugin.PluginData).Load(lk_Doc.documentElement);
            }
            ((PluginBaseLib.IPluginBase)lk_Plugin).Initialize(Directory, GarmeVan, 1033);
            return lk_Plugin;
        }
    }
}
