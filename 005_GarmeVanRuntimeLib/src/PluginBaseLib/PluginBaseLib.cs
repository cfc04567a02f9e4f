// PluginBaseLib: the interfaces of a kiosk plug-in (SiteRemoteDll, the SiteCash payment plug-in),
// written from their implementers (025 SiteRemote) and callers (001, 018). The IIDs are not in
// the repository.
namespace PluginBaseLib
{
    using System.Runtime.InteropServices;

    public interface IPluginBase
    {
        void Initialize([In, MarshalAs(UnmanagedType.BStr)] string pVal, [In, MarshalAs(UnmanagedType.IDispatch)] object pGarmeVan, [In] int LangCode);
        void Run();
        void Stop();
        void Uninitialize();
        void VerifyLicense([In] int ai_LicKey);
        int Type { get; }
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool Enabled { get; set; }
        string TabTitle { [return: MarshalAs(UnmanagedType.BStr)] get; }
        object PluginData { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object WizardPage { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }

    public interface IPluginBase2 : IPluginBase
    {
        /// <summary>The path of a UI resource (such as "Help") in the given fallback language.</summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUIResource([In, MarshalAs(UnmanagedType.BStr)] string as_Name, [In] int al_FallbackLanguage);
    }
}
