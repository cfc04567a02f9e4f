// GarmeVanRuntimeLib types that the coclasses, providers and callers here name and no file held.
// Their members are those the files call or implement; where the type library's IID is not in
// the repository the interface carries none (managed callers and implementers need none).
namespace GarmeVanRuntimeLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    public interface IEffects
    {
        [DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)] object CreateSmoothSlide();
        [DispId(2)] [return: MarshalAs(UnmanagedType.IDispatch)] object CreateBounceSlide();
    }
    public interface Effects : IEffects { }

    public interface BounceSlide : IBounceSlide { }
    public interface _IBounceSlideEvents_Event { }

    public interface IDialup
    {
        [DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object RequestConnection([In, MarshalAs(UnmanagedType.BStr)] string abs_ConnectReason, [In] bool avb_WaitForConnection, [In] bool avb_NoIdleReset);
    }
    public interface Dialup : IDialup { }
    public interface _IDialupEvents_Event { }

    public interface IHTTPPost
    {
        [DispId(50)] void AddParameter([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Value);
        [DispId(51)] void SetAuthInfo([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Password);
        [DispId(52)] void Submit([In, MarshalAs(UnmanagedType.BStr)] string bstrURL);
        [DispId(53)] void Abort();
    }
    public interface HTTPPost : IHTTPPost { }

    public interface IEmail
    {
        [DispId(50)] [return: MarshalAs(UnmanagedType.IDispatch)] object CreateJob([In] bool avb_Initialized = true);
    }
    public interface IEmail2 : IEmail
    {
        [DispId(50)] [return: MarshalAs(UnmanagedType.IDispatch)] new object CreateJob([In] bool avb_Initialized = true);
    }
    public interface Email : IEmail2 { }

    public interface IEmailJob
    {
        [DispId(1)] void SetSender([In, MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_DisplayName);
        [DispId(2)] void AddRecipient([In, MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_DisplayName);
        [DispId(3)] void AddCCRecipient([In, MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_DisplayName);
        [DispId(4)] void AddBCCRecipient([In, MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_DisplayName);
        [DispId(5)] void AddAttachment([In, MarshalAs(UnmanagedType.BStr)] string abs_FilePath);
        [DispId(6)] void SetReplyTo([In, MarshalAs(UnmanagedType.BStr)] string abs_EmailAddress, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_DisplayName);
        [DispId(50)] void Send([In] int al_Timeout, [In] bool ab_Sync = false, [In] bool ab_RequestConnection = true);
    }
    public interface EmailJob : IEmailJob { }
    public interface _IEmailJobEvents_Event { }

    public interface IHtmlViewExternal
    {
        [DispId(1)] void InitScriptInterface();
    }
    public interface HtmlViewExternal : IHtmlViewExternal { }

    public interface IGarmeVanWebBrowser { }

    [ComVisible(false)]
    public interface _INetworkEvents_Event
    {
        event _INetworkEvents_CheckInternetConnectionCompleteEventHandler CheckInternetConnectionComplete;
    }

    /// <summary>The IID is the one _ISmoothSlideEvents_EventProvider looks up.</summary>
    [Guid("2BC603BB-2156-4387-9AA4-12F66D618FE1"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ISmoothSlideEvents
    {
        void OnStart();
        void OnStop();
        void OnUpdatePosition([In] float position);
    }
    [ComVisible(false)]
    public interface _ISmoothSlideEvents_Event
    {
        event _ISmoothSlideEvents_OnStartEventHandler OnStart;
        event _ISmoothSlideEvents_OnStopEventHandler OnStop;
        event _ISmoothSlideEvents_OnUpdatePositionEventHandler OnUpdatePosition;
    }
    [ComVisible(false)]
    public delegate void _ISmoothSlideEvents_OnStartEventHandler();
    [ComVisible(false)]
    public delegate void _ISmoothSlideEvents_OnStopEventHandler();
    [ComVisible(false)]
    public delegate void _ISmoothSlideEvents_OnUpdatePositionEventHandler([In] float position);

    /// <summary>The runtime object as 025 and 027 reach it (configuration, XML, start settings, UI resources).</summary>
    public interface IGarmeVan3 : IGarmeVan2
    {
        object Config { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
    public interface IGarmeVan4 : IGarmeVan3
    {
        object XML { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object StartSettings { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
    public interface IGarmeVan5 : IGarmeVan4
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetUIResource([In, MarshalAs(UnmanagedType.BStr)] string as_Name, [In] int al_FallbackLanguage);
    }

    public interface IGarmeVanXML
    {
        void SaveDocument([In, MarshalAs(UnmanagedType.BStr)] string abs_Path, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_Document);
    }

    public interface IStartSettings { }
    public interface IStartSettings2 : IStartSettings
    {
        string ConfigPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>The kiosk's user interface: its HTML dialogs.</summary>
    public interface IGarmeVanUI
    {
        [return: MarshalAs(UnmanagedType.IDispatch)] object CreateHTMLDialog();
        void CloseHtmlDialogs([In, MarshalAs(UnmanagedType.BStr)] string abs_DialogName);
    }
    public interface IGarmeVanUI3 : IGarmeVanUI { }

    public interface INetwork2
    {
        string FullyQualifiedDomainName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>An IInternetAddressCollection of address strings.</summary>
        object InternetAddresses { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
    public interface IInternetAddressCollection : IEnumerable { }
}
