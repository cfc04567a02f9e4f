using System;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using Dralevio.Common;
using Dralevio.Web.WebDAV;

namespace WebDAVExample
{
    /// <summary>
    /// Puts the file system of the WebDAV root (app setting WebDAVRoot, expanded) into each
    /// session, with its lock pool and custom property converters, unless the application holds
    /// them (k_Global).
    /// </summary>
    public class k_FileSystemModule : k_HttpModuleBase
    {
        internal static readonly IEnvironmentDescription Environment = new k_SiteEnvironment();

        protected override void OnSessionBegin(HttpSessionState ak_Session)
        {
            k_SimpleFileSystemSource.Default.EnsureFileSystem(HttpContext.Current, Environment);
        }

        /// <summary>
        /// The environment of the process, with the WebDAV root as common data directory.
        /// </summary>
        private class k_SiteEnvironment : IEnvironmentDescription
        {
            private readonly k_EnvironmentDescription mk_Base = new k_EnvironmentDescription();

            public string AppDirectory { get { return HttpRuntime.AppDomainAppPath; } }
            public string AppConfigurationFilePath { get { return mk_Base.AppConfigurationFilePath; } }
            public string AppCommonDataDirectory { get { return ExpandPath(ConfigurationManager.AppSettings["WebDAVRoot"]); } }
            public string SystemDirectory { get { return mk_Base.SystemDirectory; } }
            public string GetDirectory(SpecialFolder ae_Folder, SpecialFolderOption ae_Option) { return mk_Base.GetDirectory(ae_Folder, ae_Option); }
            public string ExpandPath(string as_Path) { return mk_Base.ExpandPath(as_Path); }
        }
    }
}
