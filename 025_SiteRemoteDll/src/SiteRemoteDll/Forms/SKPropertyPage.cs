/*
 * Hosts a Windows Forms form as a borderless child page inside a COM configuration sheet, serving
 * the OLE IPropertyPage protocol and three versions of a page interface. The host first calls
 * SetPageSite, which casts the site to the sheet interface and registers the page under the parent
 * tree GUID. Activate then creates the window inside the host window at the site rectangle, and
 * Show, Move and Deactivate reposition or toggle it. Apply and SaveData both end in the
 * overridable _SaveData hook. Resource ids given to the constructor are resolved through
 * k_ResourceManager into titles, icons and bitmap handles, and the images are cached after their
 * first successful load.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using GarmeVanConfigLib;
using SiteRemoteDll.Interop;

namespace SiteRemoteDll.Forms
{
    /// <summary>
    /// Exposed to COM without an automatic class interface, so COM clients reach the page only
    /// through the interfaces it implements.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SKPropertyPage : Form, IPropertyPage, IGarmeVanCfgPage3, IGarmeVanCfgPage2, IGarmeVanCfgPage
    {        
        #region Fields
        /// <summary>
        /// Obtained in SetPageSite and released in Dispose; null until the host supplies a site.
        /// </summary>
        protected IGarmeVanCfgSheet mk_GarmeVanCfgSheet;
        /// <summary>
        /// Icon and bitmap caches are filled on the first read of the matching property and reused
        /// after that.
        /// </summary>
        private System.Drawing.Icon mk_Icon = null;
        private System.Drawing.Icon mk_InactiveIcon = null;
        private System.Drawing.Bitmap mk_PictureBmp = null;
        /// <summary>
        /// Any of these ids may be null; a null icon or picture id makes the matching getter return
        /// 0.
        /// </summary>
        private string ms_ConfigTreeNameResourceId = null;
        private string ms_ActiveIconResourceId = null;
        private string ms_InactiveIconResourceId = null;
        private string ms_TitlePictureResourceId = null;
        private string ms_PageTitleTextResourceId = null;
        private CreateParams mk_CreateParams = null;
        /// <summary>
        /// Passed by ref to RegisterPage so the sheet can place this page under its parent node.
        /// </summary>
        private Guid mk_ParentId;

        /// <summary>
        /// Help topic opened inside the help file returned by SiteRemote.GetHelpFilePath.
        /// </summary>
        private const string ms_HelpPage = "siteremote/index.htm";
        #endregion

        /// <summary>
        /// TopLevel false is required before the form can be parented into the host window; the
        /// other settings strip frame, icon, taskbar entry and size grip.
        /// </summary>
        public SKPropertyPage()        {
            #region Domain Code
            this.AllowTransparency = false;
            this.TopLevel = false;
            this.SetStyle(ControlStyles.ContainerControl, true);
            this.FormBorderStyle = FormBorderStyle.None;
            this.HScroll = false;
            this.VScroll = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.TopMost = false;
            this.WindowState = FormWindowState.Normal;
            #endregion
        }
        public SKPropertyPage(string as_ActiveIconResourceId
                             , string as_InactiveIconResourceId
                             , string as_TitlePictureResourceId
                             , string as_PageTitleTextResourceId
                             , string as_ConfigTreeNameResourceId
                             , Guid ak_ParentTreeGuid
                             ) : this()
        {
            #region Domain Code
            // Checks the runtime type, so a derived page must carry its own GuidAttribute, because
            // PageID derives the page identity from it; the parameterless constructor does not run
            // this check.
            if (Attribute.GetCustomAttribute(GetType(), typeof(GuidAttribute)) == null)
            {
                throw (new System.Exception("GuidAttribute not found!"));
            }

            ms_ActiveIconResourceId = as_ActiveIconResourceId;
            ms_InactiveIconResourceId = as_InactiveIconResourceId;
            ms_TitlePictureResourceId = as_TitlePictureResourceId;
            ms_PageTitleTextResourceId = as_PageTitleTextResourceId;
            ms_ConfigTreeNameResourceId = as_ConfigTreeNameResourceId;
            mk_ParentId = ak_ParentTreeGuid;
            #endregion
        }

        /// <summary>
        /// The sheet is released only on an explicit dispose and not from the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            #region Domain Code
            if (disposing && mk_GarmeVanCfgSheet != null)
            {
                // Drops this wrapper's reference to the sheet; clearing the field keeps a second
                // Dispose from releasing it again.
                Marshal.ReleaseComObject((object)mk_GarmeVanCfgSheet);
                mk_GarmeVanCfgSheet = null;
            }

            base.Dispose(disposing);
            #endregion
        }

        protected override CreateParams CreateParams
        {
            get
            {
                #region Domain Code
                // Caching matters because Activate writes position, size and parent into this same
                // object before CreateHandle, and a fresh base.CreateParams would lose those
                // values.
                if (mk_CreateParams == null)
                {
                    // created once and reused afterwards
                    mk_CreateParams = base.CreateParams;
                    // Plain assignment replaces the base style bits, so caption and frame styles
                    // from Form are dropped and only the child style remains.
                    mk_CreateParams.Style = 0x40000000; // WS_CHILD
                    mk_CreateParams.ExStyle = 0x00010000; // WS_EX_CONTROLPARENT
                }

                return mk_CreateParams;
                #endregion
            }
        }

        /// <summary>
        /// Subclasses override this to persist their controls; it is reached from both
        /// IPropertyPage.Apply and the SaveData members.
        /// </summary>
        protected virtual void _SaveData()
        {
        }

        protected virtual void _ValidateData()
        {
        }

        #region IPropertyPage
        /// <summary>
        /// A null site is ignored, so the host can clear the site without an exception.
        /// </summary>
        void IPropertyPage.SetPageSite(IPropertyPageSite ak_PageSite)
        {
            if (ak_PageSite != null)
            {
                #region Domain Code
                // The as cast asks the COM site for the sheet interface; a site that does not
                // offer it leaves null.
                mk_GarmeVanCfgSheet = ak_PageSite as IGarmeVanCfgSheet;

                // Wenn nicht erfolgreich, Page kann nicht verwendet werden
                if (mk_GarmeVanCfgSheet == null)
                {
                    throw (new System.Exception());
                }

                // Registration needs the sheet, so it happens only after a successful cast.
                mk_GarmeVanCfgSheet.RegisterPage(this, ref mk_ParentId);
                #endregion
            }
        }

        void IPropertyPage.Activate(IntPtr ah_WndParent, ref k_User32.RECT ar_PageSiteRect, bool ab_Modal)
        {
            #region Domain Code
            // Creates the window only on the first activation; later activations only make the
            // page visible again.
            if (!IsHandleCreated == true)
            {
                // the size and position should be set before creating handle in.
                Size = ar_PageSiteRect.Size;
                Location = ar_PageSiteRect.Location;

                // Reading the property returns the cached object, so the edits below reach the
                // same instance that CreateHandle reads.
                mk_CreateParams = CreateParams;
                mk_CreateParams.Height = ar_PageSiteRect.Height;
                mk_CreateParams.Width = ar_PageSiteRect.Width;
                mk_CreateParams.X = ar_PageSiteRect.Left;
                mk_CreateParams.Y = ar_PageSiteRect.Top;
                // Makes the host window the parent of the WS_CHILD window.
                mk_CreateParams.Parent = ah_WndParent;
                CreateHandle();
            }

            Visible = true;
            #endregion
        }

        void IPropertyPage.Deactivate()
        {
            #region Domain Code
            Visible = false;
            #endregion
        }

        void IPropertyPage.GetPageInfo(ref PROPPAGEINFO ar_PageInfo)
        {
            #region Domain Code
            // The strings below are allocated with StringToCoTaskMemUni and handed over as raw
            // pointers; this method never frees them.
            ar_PageInfo.cb = (uint)Marshal.SizeOf(ar_PageInfo.GetType());
            // The tree name and not the page title is reported as the page caption.
            ar_PageInfo.pszTitle = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(k_ResourceManager.RetriveString(ms_ConfigTreeNameResourceId));
            
            // Reports the current form size, which Activate took from the site rectangle; before
            // activation this is the form's default size.
            ar_PageInfo.size.cx = this.Size.Width;
            ar_PageInfo.size.cy = this.Size.Height;

            // Help file and doc string are fixed literals, not resource lookups.
            ar_PageInfo.pszHelpFile = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni("HelpFile");
            ar_PageInfo.pszDocString = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni("DocString");
            ar_PageInfo.dwHelpContext = 0x0;
            #endregion
        }

        void IPropertyPage.SetObjects(uint cObjects
                                     , object[] ppunk)
        {
            #region Domain Code
            // Any call to SetObjects fails in the host with HRESULT E_UNEXPECTED.
            throw new COMException("The method or operation is not implemented.", unchecked((int)0x8000FFFF)); // E_UNEXPECTED
            #endregion
        }

        void IPropertyPage.Show(uint nCmdShow)
        {
            #region Domain Code
            // Only SW_SHOW and SW_SHOWNORMAL show the page and SW_HIDE hides it; any other value,
            // such as 2, leaves visibility unchanged.
            if (nCmdShow == 5 /* SW_SHOW */ || nCmdShow == 1 /* SW_SHOWNORMAL */)
            {
                Visible = true;
            }
            else
            {
                if (nCmdShow == 0 /* SW_HIDE */)
                {
                    Visible = false;
                }
            }
            #endregion
        }

        void IPropertyPage.Move(ref k_User32.RECT ar_Rect)
        {
            Location = ar_Rect.Location;
            Size = ar_Rect.Size;
        }

        int IPropertyPage.IsPageDirty()
        {
            // Reports the page as clean whatever the user has changed.
            return (1); // S_FALSE
        }

        void IPropertyPage.Apply()
        {
            #region Domain Code
            // Uses the same hook as IGarmeVanCfgPage.SaveData, so both paths save identically.
            _SaveData();
            #endregion
        }

        void IPropertyPage.Help(string as_HelpDir)
        {
            // The help directory argument is ignored; the path comes from SiteRemote and the topic
            // from ms_HelpPage.
            System.Windows.Forms.Help.ShowHelp(this, SiteRemote.GetHelpFilePath(), System.Windows.Forms.HelpNavigator.Topic, ms_HelpPage);
        }

        int IPropertyPage.TranslateAccelerator(ref k_User32.MSG pMsg)
        {
            #region Domain Code
            // S_FALSE tells the host the keystroke was not handled here.
            return (1); // S_FALSE
            #endregion
        }
        #endregion

        #region IGarmeVanCfgPage Membres
        bool IGarmeVanCfgPage.Activated
        {
            get
            { 
                // The page counts as active exactly while its form is visible.
                return (Visible);
            }
        }

        bool IGarmeVanCfgPage.AllowDisplay
        {
            get
            {
                #region Domain Code
                // True only while the page is hidden, the inverse of Activated.
                return (!Visible);
                #endregion
            }
        }

        string IGarmeVanCfgPage.ConfigTreeName
        {
            get
            {
                // Resolved on every read; strings are not cached, unlike the images.
                return k_ResourceManager.RetriveString(ms_ConfigTreeNameResourceId);
            }
        }

        int IGarmeVanCfgPage.Icon
        {
            get
            {
                #region Domain Code
                // If the lookup yields null, it is tried again on the next read because the cache
                // stays null.
                if (mk_Icon == null && ms_ActiveIconResourceId != null)
                {
                    mk_Icon = k_ResourceManager.RetriveIcon(ms_ActiveIconResourceId);
                }

                if (mk_Icon != null)
                {
                    // The handle stays owned by the cached Icon, which lives as long as the page.
                    return (mk_Icon.Handle.ToInt32());
                }

                return (0);
                #endregion
            }
        }

        Guid IGarmeVanCfgPage.PageID
        {
            get
            {
                GuidAttribute k_Attribute = Attribute.GetCustomAttribute(GetType(),typeof(GuidAttribute)) as GuidAttribute;
                
                if (k_Attribute == null)
                {
                    // Reached when a page built with the parameterless constructor lacks a
                    // GuidAttribute.
                    return Guid.Empty;
                }

                return new Guid(k_Attribute.Value);
            }
        }

        string IGarmeVanCfgPage.PageTitle
        {
            get
            {
                return k_ResourceManager.RetriveString(ms_PageTitleTextResourceId);
            }
        }

        int IGarmeVanCfgPage.Picture
        {
            get
            {
                #region Domain Code
                if (mk_PictureBmp == null && ms_TitlePictureResourceId != null)
                {
                    mk_PictureBmp = k_ResourceManager.RetriveBitmap(ms_TitlePictureResourceId);                    
                }

                if (mk_PictureBmp != null)
                {
                    // Each read creates a new GDI bitmap handle from the cached Bitmap, so two
                    // reads return two different handles.
                    return (mk_PictureBmp.GetHbitmap().ToInt32());
                }

                return (0);
                #endregion
            }
        }

        void IGarmeVanCfgPage.SaveData()
        {
            _SaveData();
        }

        void IGarmeVanCfgPage.ValidateData()
        {
            _ValidateData();
        }

        #endregion

        #region IGarmeVanCfgPage2 Membres

        /// <summary>
        /// The IGarmeVanCfgPage2 and IGarmeVanCfgPage3 members forward to the IGarmeVanCfgPage
        /// implementation, so all three interface versions report the same state.
        /// </summary>
        bool IGarmeVanCfgPage2.Activated
        {
            get { return ((IGarmeVanCfgPage)this).Activated; }
        }

        bool IGarmeVanCfgPage2.AllowDisplay
        {
            get { return ((IGarmeVanCfgPage)this).AllowDisplay; }
        }

        int IGarmeVanCfgPage2.Picture
        {
            get { return ((IGarmeVanCfgPage)this).Picture; }
        }

        int IGarmeVanCfgPage2.Icon
        {
            get { return ((IGarmeVanCfgPage)this).Icon; }
        }

        string IGarmeVanCfgPage2.ConfigTreeName
        {
            get { return ((IGarmeVanCfgPage)this).ConfigTreeName; }
        }

        Guid IGarmeVanCfgPage2.PageID
        {
            get { return ((IGarmeVanCfgPage)this).PageID; }
        }

        string IGarmeVanCfgPage2.PageTitle
        {
            get { return ((IGarmeVanCfgPage)this).PageTitle; }
        }

        void IGarmeVanCfgPage2.SaveData()
        {
            ((IGarmeVanCfgPage)this).SaveData();
        }

        void IGarmeVanCfgPage2.ValidateData()
        {
            ((IGarmeVanCfgPage)this).ValidateData();
        }

        bool IGarmeVanCfgPage2.Enabled
        {
            set
            {
                // Maps directly onto Control.Enabled, which also enables or disables every child
                // control.
                this.Enabled = value;
            }

            get
            {
                return (this.Enabled);
            }
        }

        #endregion

        #region IGarmeVanCfgPage3 Membres

        bool IGarmeVanCfgPage3.Activated
        {
            get { return ((IGarmeVanCfgPage)this).Activated; }
        }

        bool IGarmeVanCfgPage3.AllowDisplay
        {
            get { return ((IGarmeVanCfgPage)this).AllowDisplay; }
        }

        int IGarmeVanCfgPage3.Picture
        {
            get { return ((IGarmeVanCfgPage)this).Picture; }
        }

        int IGarmeVanCfgPage3.Icon
        {
            get { return ((IGarmeVanCfgPage)this).Icon; }
        }

        string IGarmeVanCfgPage3.ConfigTreeName
        {
            get { return ((IGarmeVanCfgPage)this).ConfigTreeName; }
        }

        Guid IGarmeVanCfgPage3.PageID
        {
            get { return ((IGarmeVanCfgPage)this).PageID; }
        }

        string IGarmeVanCfgPage3.PageTitle
        {
            get { return ((IGarmeVanCfgPage)this).PageTitle; }
        }

        void IGarmeVanCfgPage3.SaveData()
        {
            ((IGarmeVanCfgPage)this).SaveData();
        }

        void IGarmeVanCfgPage3.ValidateData()
        {
            ((IGarmeVanCfgPage)this).ValidateData();
        }

        bool IGarmeVanCfgPage3.Enabled
        {
            set
            {
                this.Enabled = value;
            }

            get
            {
                return (this.Enabled);
            }
        }

        int IGarmeVanCfgPage3.InactiveIcon
        {
            get
            {
                #region Domain Code
                // Same lazy pattern as Icon, but with the inactive icon id and its own cache.
                if (mk_InactiveIcon == null && ms_InactiveIconResourceId != null)
                {
                    mk_InactiveIcon = k_ResourceManager.RetriveIcon(ms_InactiveIconResourceId);
                }

                if (mk_InactiveIcon != null)
                {
                    return (mk_InactiveIcon.Handle.ToInt32());
                }

                return (0);
                #endregion
            }
        }

        string IGarmeVanCfgPage3.PageID_2
        {
            // Gives the same GUID as PageID in Guid.ToString's default hyphenated 36-character
            // form.
            get { return ((IGarmeVanCfgPage)this).PageID.ToString(); }
        }

        #endregion
    }
}
