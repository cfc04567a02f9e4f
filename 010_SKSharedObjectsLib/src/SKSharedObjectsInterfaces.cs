// SKSharedObjectsLib types that 010's files and their callers (027 the HTML dialog, 020 the XML
// decryption) name and no file held. Members are those called; IIDs not in the repository are left out.
namespace SKSharedObjectsLib
{
    using System.Runtime.InteropServices;

    /// <summary>The kiosk's HTML dialog window as 027 prepares and shows it.</summary>
    public interface ISKHtmlDialog
    {
        bool PreventInput { get; set; }
        bool CloseOnInput { get; set; }
        bool Closable { get; set; }
        bool TopMostWindow { get; set; }
        void LoadDefaultSettings([In, MarshalAs(UnmanagedType.BStr)] string Val);
        void AttachDispatch([In, MarshalAs(UnmanagedType.BStr)] string abs_Name, [In, MarshalAs(UnmanagedType.IDispatch)] object ak_Dispatch_);
        void ShowDialog();
    }
    public interface ISKHtmlDialog2 : ISKHtmlDialog { }

    /// <summary>The configuration-file decryption of the kiosk (020 ScopeDataModel).</summary>
    public interface IXMLCrypt
    {
        bool HasKey();
        /// <summary>Gives the decrypted document in pOutput; returns whether the input was encrypted.</summary>
        bool Decrypt([In, MarshalAs(UnmanagedType.IDispatch)] object pInput, [MarshalAs(UnmanagedType.IDispatch)] out object pOutput);
    }

    /// <summary>Licence-stick events; the IID is the one the event provider looks up.</summary>
    [Guid("ACB6DB0B-8211-4D4D-A608-38B386661616"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IRegistrationFunctionsEvents
    {
        void OnStickInsert();
        void OnStickRemove();
    }
    [ComVisible(false)]
    public delegate void _IRegistrationFunctionsEvents_OnStickInsertEventHandler();
    [ComVisible(false)]
    public delegate void _IRegistrationFunctionsEvents_OnStickRemoveEventHandler();
    [ComVisible(false)]
    public interface _IRegistrationFunctionsEvents_Event
    {
        event _IRegistrationFunctionsEvents_OnStickInsertEventHandler OnStickInsert;
        event _IRegistrationFunctionsEvents_OnStickRemoveEventHandler OnStickRemove;
    }

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IRegistrationFunctionsEvents_SinkHelper : _IRegistrationFunctionsEvents
    {
        public int m_dwCookie;
        public _IRegistrationFunctionsEvents_OnStickInsertEventHandler m_OnStickInsertDelegate;
        public _IRegistrationFunctionsEvents_OnStickRemoveEventHandler m_OnStickRemoveDelegate;

        internal _IRegistrationFunctionsEvents_SinkHelper() { }

        public void OnStickInsert()
        {
            if (m_OnStickInsertDelegate != null)
                m_OnStickInsertDelegate();
        }

        public void OnStickRemove()
        {
            if (m_OnStickRemoveDelegate != null)
                m_OnStickRemoveDelegate();
        }
    }
}
