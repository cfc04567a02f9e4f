/*
 * Declares the .NET views of COM event interfaces for a runtime library, plus delegate types whose
 * signatures mirror the event methods. Each interface is imported with ComImport and InterfaceType
 * 2 (an IDispatch-only dispinterface), so the COM source reaches a method by its DispId, not by
 * its position. The Guid must match the one the source advertises. The delegates are hidden from
 * COM and carry the same parameters and marshaling attributes as the matching interface method.
 * Nothing here holds state or has a method body.
 */
namespace GarmeVanRuntimeLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Guid and the DispIds identify this event set to the COM source, and changing either one
	/// breaks the connection without any compile error.
	/// </summary>
	[Guid("BCFE2F6B-8CE6-416B-9DF9-AAD665F79097"), InterfaceType((short) 2), ComImport, TypeLibType((short) 0x1010)]
	public interface _ILocaleManagerEvents3
	{
		/// <summary>
		/// This is the only member, yet its DispId is 0x2712, not 0x2710. Calls arrive by that
		/// number, so it must stay as it is. The name arrives as a BSTR and is marshaled to a
		/// string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2712)]
		void OnHotKeyPressed([In, MarshalAs(UnmanagedType.BStr)] string abs_Name);
	}
	/// <summary>
	/// This handler takes an integer language ID. ComVisible(false) keeps it from being exported to
	/// COM, so it exists only for .NET-side event hookup.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ILocaleManagerEvents_OnLanguageChangeEventHandler([In] int al_LanguageID);
	// _ILogfile2Events and its handler are built once, from 025's Interop.GarmeVancore.cs.
	/// <summary>
	/// The DispIds are not contiguous (0x2329, 0x232b, 0x232c, 0x232e, 0x232f, 0x2331); the gaps
	/// must be kept, since renumbering to close them would route calls to the wrong handler.
	/// </summary>
	[InterfaceType((short) 2), TypeLibType((short) 0x1010), Guid("176A7DB3-CDCF-4C8D-A109-D3296E4CA08F"), ComImport]
	public interface _IMultimediaEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2329)]
		void OnVolumeChanged([In] float NormVolume);
		[DispId(0x232b), MethodImpl(MethodImplOptions.InternalCall)]
		void OnMuteChanged([In] bool Muted);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x232c)]
		void OnRecVolumeChanged([In] float NormVolume);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x232e)]
		void OnRecMuteChanged([In] bool Muted);
		[DispId(0x232f), MethodImpl(MethodImplOptions.InternalCall)]
		void OnMicVolumeChanged([In] float NormVolume);
		[DispId(0x2331), MethodImpl(MethodImplOptions.InternalCall)]
		void OnMicMuteChanged([In] bool Muted);
	}
	/// <summary>
	/// These six delegates mirror _IMultimediaEvents one to one, each with the same float or bool
	/// parameter. Their order does not matter, because each is a separate type and nothing binds
	/// them by position.
	/// </summary>
	[ComVisible(false)]
	public delegate void _IMultimediaEvents_OnMicMuteChangedEventHandler([In] bool Muted);
	[ComVisible(false)]
	public delegate void _IMultimediaEvents_OnMicVolumeChangedEventHandler([In] float NormVolume);
	[ComVisible(false)]
	public delegate void _IMultimediaEvents_OnMuteChangedEventHandler([In] bool Muted);
	[ComVisible(false)]
	public delegate void _IMultimediaEvents_OnRecMuteChangedEventHandler([In] bool Muted);
	[ComVisible(false)]
	public delegate void _IMultimediaEvents_OnRecVolumeChangedEventHandler([In] float NormVolume);
	[ComVisible(false)]
	public delegate void _IMultimediaEvents_OnVolumeChangedEventHandler([In] float NormVolume);
	/// <summary>
	/// ab_Connected is an int, not a bool, so a handler compares it to zero rather than reading
	/// true or false. al_ErrorCode travels with it in the same call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _INetworkEvents_CheckInternetConnectionCompleteEventHandler([In] int ab_Connected, [In] int al_ErrorCode);
	/// <summary>
	/// This single-event interface dispatches at DispId 0x2710, and its parameter list matches the
	/// handler delegate declared just above it.
	/// </summary>
	[InterfaceType((short) 2), ComImport, TypeLibType((short) 0x1010), Guid("4CCF6D3F-BB45-4EF1-92A7-958CEDFB0BB3")]
	public interface _INetworkEvents
	{
		[DispId(0x2710), MethodImpl(MethodImplOptions.InternalCall)]
		void CheckInternetConnectionComplete([In] int ab_Connected, [In] int al_ErrorCode);
	}
	[Guid("835CE8DF-4EFE-4142-A206-00DA9BCE53D5"), InterfaceType((short) 2), ComImport, TypeLibType((short) 0x1010)]
	public interface _INotifyIconInfoListEvents
	{
		/// <summary>
		/// The icon info arrives as an IDispatch object, so a handler reaches its members
		/// late-bound or by casting to an interface it knows.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2710)]
		void OnInserted([In, MarshalAs(UnmanagedType.IDispatch)] object ak_NotifyIconInfo_);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2711)]
		void OnModified([In, MarshalAs(UnmanagedType.IDispatch)] object ak_NotifyIconInfo_);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2712)]
		void OnRemoved([In, MarshalAs(UnmanagedType.IDispatch)] object ak_NotifyIconInfo_);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2713)]
		void OnSetFocus();
	}
	[TypeLibType((short) 0x1010), Guid("54E71EE7-BB57-48C8-973E-64D538281EB5"), ComImport, InterfaceType((short) 2)]
	public interface _IOnScreenKeyboardEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2710)]
		void OnFullKeyboard();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2711)]
		void OnSmallKeyboard();
		/// <summary>
		/// Visibility comes as an sbyte, not a bool. Its delegate uses sbyte too, so a handler has
		/// to turn the value into a flag itself.
		/// </summary>
		[DispId(0x2712), MethodImpl(MethodImplOptions.InternalCall)]
		void OnVisibilityChange([In] sbyte ab_Visible);
		[DispId(0x2713), MethodImpl(MethodImplOptions.InternalCall)]
		void OnNewLayout();
	}
	[ComVisible(false)]
	public delegate void _IOnScreenKeyboardEvents_OnFullKeyboardEventHandler();
	[ComVisible(false)]
	public delegate void _IOnScreenKeyboardEvents_OnNewLayoutEventHandler();
	[ComVisible(false)]
	public delegate void _IOnScreenKeyboardEvents_OnSmallKeyboardEventHandler();
	[ComVisible(false)]
	public delegate void _IOnScreenKeyboardEvents_OnVisibilityChangeEventHandler([In] sbyte ab_Visible);
	[InterfaceType((short) 2), TypeLibType((short) 0x1010), ComImport, Guid("9F396001-1234-4E66-9B56-CCB4E4145FA6")]
	public interface _IPopupManagerEvents
	{
		/// <summary>
		/// PreserveSig keeps this signature as declared, without an added HRESULT wrapper.
		/// abs_Allowed_ is an out parameter, so an implementing handler must assign it before it
		/// returns, and that value goes back to the COM source.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x2710)]
		void OnPopup([In, MarshalAs(UnmanagedType.Interface)] IGarmeVanWebBrowser ak_WebBrowser_, [In] uint adw_Flags, [In, MarshalAs(UnmanagedType.BStr)] string abs_UrlContext, [In, MarshalAs(UnmanagedType.BStr)] string abs_Url, out bool abs_Allowed_);
		/// <summary>
		/// This takes the same first four arguments as OnPopup but has no out value, so a handler
		/// here only observes and returns nothing to the source.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x2711)]
		void OnPopupBlocked([In, MarshalAs(UnmanagedType.Interface)] IGarmeVanWebBrowser ak_WebBrowser_, [In] uint adw_Flags, [In, MarshalAs(UnmanagedType.BStr)] string abs_UrlContext, [In, MarshalAs(UnmanagedType.BStr)] string abs_Url);
	}
	[TypeLibType((short) 0x1010), InterfaceType((short) 2), Guid("FE35E32E-EC4E-43BA-BA2C-43CA912FC161"), ComImport]
	public interface _IPrinterManagerEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2710)]
		void OnPrinterActivityDetected();
		/// <summary>
		/// avb_Cancel is an out parameter, so every implementation must assign it, and the assigned
		/// value flows back to the COM source.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2711)]
		void OnShowPrintDialog([In, MarshalAs(UnmanagedType.IDispatch)] object ak_GarmeVanWebBrowser, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_PrintDialogOptions, out bool avb_Cancel);
		/// <summary>
		/// Printer events sit at 0x271a to 0x271c and job events at 0x2724 to 0x2726. As with the
		/// multimedia ids, the gaps must be kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x271a)]
		void OnNewPrinter([In, MarshalAs(UnmanagedType.IDispatch)] object ak_pPrinter);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x271b)]
		void OnChangedPrinter([In, MarshalAs(UnmanagedType.IDispatch)] object ak_pPrinter);
		[DispId(0x271c), MethodImpl(MethodImplOptions.InternalCall)]
		void OnDeletedPrinter([In, MarshalAs(UnmanagedType.IDispatch)] object ak_pPrinter);
		/// <summary>
		/// Job events pass the printer and the job as two separate IDispatch objects, so a handler
		/// receives both in one call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2724)]
		void OnNewJob([In, MarshalAs(UnmanagedType.IDispatch)] object ak_pPrinter, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_pJob);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2725)]
		void OnChangedJob([In, MarshalAs(UnmanagedType.IDispatch)] object ak_pPrinter, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_pJob);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2726)]
		void OnDeletedJob([In, MarshalAs(UnmanagedType.IDispatch)] object ak_pPrinter, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_pJob);
	}
	[ComImport, InterfaceType((short) 2), TypeLibType((short) 0x1010), Guid("1548F836-C328-4AD4-9AB1-DAACB559BBDC")]
	public interface _ISKDownloadEvents
	{
		/// <summary>
		/// None of these three events carries arguments. Each call is only a notification.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2710)]
		void OnProgress();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2711)]
		void OnStatusChanged();
		[DispId(0x2712), MethodImpl(MethodImplOptions.InternalCall)]
		void OnViewerOpened();
	}
	[ComVisible(false)]
	public delegate void _ISKDownloadEvents_OnProgressEventHandler();
	[ComVisible(false)]
	public delegate void _ISKDownloadEvents_OnStatusChangedEventHandler();
	[ComVisible(false)]
	public delegate void _ISKDownloadEvents_OnViewerOpenedEventHandler();
	[TypeLibType((short) 0x1010), Guid("C51445E0-AF7A-4EBC-B514-001B895BB288"), InterfaceType((short) 2), ComImport]
	public interface _ISKDownloadListEvents
	{
		/// <summary>
		/// PreserveSig is set on all three members here, as on _IPopupManagerEvents, and on no
		/// other interface in this namespace.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x2710)]
		void OnNewDownload([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x2711)]
		void OnRemoveDownload([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x2712)]
		void OnDownloadSuppressed([In, MarshalAs(UnmanagedType.BStr)] string abs_Url);
	}
	[ComVisible(false)]
	public delegate void _ISKDownloadListEvents_OnDownloadSuppressedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string abs_Url);
	[ComVisible(false)]
	public delegate void _ISKDownloadListEvents_OnNewDownloadEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp);
	[ComVisible(false)]
	public delegate void _ISKDownloadListEvents_OnRemoveDownloadEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp);
	// _IScreenSaverEvents and _IScreenSaverEvents2 are built once, from 025's Interop.GarmeVancore.cs.
	[Guid("A3687039-5DB2-4A95-AD64-E23293103B23"), InterfaceType((short) 2), TypeLibType((short) 0x1010), ComImport]
	public interface _IGarmeVanEvents
	{
		/// <summary>
		/// Plugins arrive as IUnknown, not IDispatch, so a handler must cast to a known interface
		/// to use them. The ids here run without gaps from 0x2710 (10000) to 0x2715.
		/// </summary>
		[DispId(0x2710), MethodImpl(MethodImplOptions.InternalCall)]
		void OnAddPlugin([In, MarshalAs(UnmanagedType.IUnknown)] object ak_Plugin__);
		[DispId(0x2711), MethodImpl(MethodImplOptions.InternalCall)]
		void OnRemovePlugin([In, MarshalAs(UnmanagedType.IUnknown)] object ak_Plugin__);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2712)]
		void OnReset();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2713)]
		void OnQuit();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x2714)]
		void OnConfigLoaded();
		/// <summary>
		/// OnQuit2 has its own DispId and its own delegate, separate from the argument-less OnQuit,
		/// and the int mode is passed through as given.
		/// </summary>
		[DispId(0x2715), MethodImpl(MethodImplOptions.InternalCall)]
		void OnQuit2([In] int ai_ShutdownMode);
	}
	/// <summary>
	/// These delegates mirror _IGarmeVanEvents. The plugin handlers keep the IUnknown marshaling,
	/// so the plugin object has the same form as in the interface method.
	/// </summary>
	[ComVisible(false)]
	public delegate void _IGarmeVanEvents_OnAddPluginEventHandler([In, MarshalAs(UnmanagedType.IUnknown)] object ak_Plugin__);
	[ComVisible(false)]
	public delegate void _IGarmeVanEvents_OnConfigLoadedEventHandler();
	[ComVisible(false)]
	public delegate void _IGarmeVanEvents_OnQuit2EventHandler([In] int ai_ShutdownMode);
	[ComVisible(false)]
	public delegate void _IGarmeVanEvents_OnQuitEventHandler();
	[ComVisible(false)]
	public delegate void _IGarmeVanEvents_OnRemovePluginEventHandler([In, MarshalAs(UnmanagedType.IUnknown)] object ak_Plugin__);
	[ComVisible(false)]
	public delegate void _IGarmeVanEvents_OnResetEventHandler();
}
