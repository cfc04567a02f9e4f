namespace SiteRemoteDll.Forms
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using GarmeVanConfigLib;
    using Dralevio.Longinus.Common;
    using Dralevio.Longinus.Common.Contracts.Service;
    using Dralevio.Longinus.Client.Service;

    // SiteRemote property page
    [ Guid( "76374F4F-D9C0-43fe-A6D5-B7C9CB301F0C" ) ]
    public class WP_SiteRemote : SKPropertyPage
    {
        private const int E_FAIL = unchecked( (int)0x80004005 );
        private const int E_UNEXPECTED = unchecked( (int)0x8000FFFF );

        private e_ActiveSubArea me_ActiveSubArea;
        private Panel mk_CurrentActivePanel;
        private k_RegistrationData mk_RegistrationData;
        private BackgroundWorker mk_RegistrationJob;
        private ExternalException mk_RegistrationResultException;
        private bool mb_RegistrationWasForced;
        private Guid mk_DialupSettingsPageId = new Guid( "97274E5B-E622-4301-8604-10096F92EC71" );

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel RegisterPanel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button mk_RegisterButton;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel UnregisterPanel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button mk_UnregisterButton;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox mk_PortTextBox;
        private System.Windows.Forms.TextBox mk_HostnameTextBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Panel NoServicePanel;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.PictureBox mk_WarningPictureBox;
        private System.Windows.Forms.Panel SiteRemotePanel;
        private System.Windows.Forms.FlowLayoutPanel panel2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.LinkLabel mk_MoreInfoLinkLabel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.LinkLabel mk_SiteRemoteLinkLabel;
        private System.Windows.Forms.Panel PleaseWaitPanel;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox signUpGroupBox;
        private System.Windows.Forms.Button signUpButton;
        private System.Windows.Forms.RichTextBox signUpTextBox;

        public WP_SiteRemote( ) : base( "camera", "camera_d", "monitoring", "IDS_SITEREMOTE_PT", "IDS_REMOTEMAINTENANCE", new Guid( "A7FC899B-76E5-4824-8E99-D69EA85F734F" ) )
        {
            InitializeComponent();

            NonSatteliteResourceManager rm = new NonSatteliteResourceManager( typeof(WP_SiteRemote) );
            rm.ApplyResources( this, "$this" );
            rm.ApplyResoursesRecursive( this );

            mk_RegistrationData = new k_RegistrationData();
            mk_RegistrationData.mb_Registered = false;
            mk_RegistrationData.ms_HostName = "www.remote-portal.example";
            mk_RegistrationData.mi_Port = 8086;

            ActiveSubArea = e_ActiveSubArea.NoService;
            mk_WarningPictureBox.Image = SystemIcons.Warning.ToBitmap();
        }

        protected override void _SaveData()
        {
            _ValidateData();

            // Dialup Connection Settings are written only 
            // when service is registered afterwards.
            if ( !ReadServerSettings() || !mk_RegistrationData.mb_Registered )
                return;

            //
            // Save dialup connection:
            //
            object dialupPage = ( null == mk_GarmeVanCfgSheet ) ? null : mk_GarmeVanCfgSheet.GetPage( ref mk_DialupSettingsPageId );

            if ( dialupPage is IDialupSettings )
            {
                IDialupSettings settings = (IDialupSettings)dialupPage;

                bool b_Enabled = settings.DialupEnabled;
                string s_Username = settings.UserName;
                string s_Password = settings.Password;

                k_DialupConnectionInfo newConnData = new k_DialupConnectionInfo();
                newConnData.Name = settings.ConnectionName;
                newConnData.UserName = settings.UserName;
                newConnData.Password = settings.Password;

                bool b;
                k_DialupConnectionInfo oldConnData;
                using ( k_ServiceClientBase<IClientRegistration> client = new k_ServiceClientBase<IClientRegistration>() )
                {
                    try
                    {
                        if ( !client.Face.TryGetDialupInfoAndAutoDial( out oldConnData, out b ) )
                            b = false;

                        if ( b_Enabled != b
                            || newConnData.Name != oldConnData.Name
                            || newConnData.UserName != oldConnData.UserName
                            || newConnData.Password != oldConnData.Password )
                        {
                            client.Face.SetDialupInfoAndAutoDial( newConnData, b_Enabled );
                        }

                        mk_RegistrationResultException = null;
                    }
                    catch ( Exception ex )
                    {
                        if ( ex is ExternalException )
                            mk_RegistrationResultException = (ExternalException)ex;
                        else
                            mk_RegistrationResultException = new ExternalException( ex.Message, E_FAIL );
                    }
                }
            }

            if ( dialupPage != null )
                Marshal.ReleaseComObject( dialupPage );
        }

        protected override void _ValidateData()
        {
            if ( mk_RegistrationJob != null && mk_RegistrationJob.IsBusy )
            {
                string ls_Message = k_ResourceManager.RetriveString( "IDS_INPROGRESS" );
                string ls_Caption = k_ResourceManager.RetriveString( "IDS_INPROGRESS_T" );

                MessageBox.Show( ls_Message, ls_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information );

                throw new Win32Exception( E_FAIL, string.Empty );
            }
        }

        private e_ActiveSubArea ActiveSubArea
        {
            get
            {
                return me_ActiveSubArea;
            }
            set
            {
                me_ActiveSubArea = value;
                if ( mk_CurrentActivePanel != null )
                    mk_CurrentActivePanel.Visible = false;
                switch ( me_ActiveSubArea )
                {
                    case e_ActiveSubArea.NoService:
                        {
                            mk_CurrentActivePanel = NoServicePanel;
                            break;
                        }
                    case e_ActiveSubArea.Register:
                        {
                            mk_CurrentActivePanel = RegisterPanel;
                            break;
                        }
                    case e_ActiveSubArea.Unregister:
                        {
                            mk_CurrentActivePanel = UnregisterPanel;
                            break;
                        }
                    case e_ActiveSubArea.PleaseWait:
                        {
                            mk_CurrentActivePanel = PleaseWaitPanel;
                            break;
                        }
                    case e_ActiveSubArea.None:
                    default:
                        {
                            mk_CurrentActivePanel = SiteRemotePanel;
                            break;
                        }
                }
                if ( mk_CurrentActivePanel != null )
                {
                    mk_CurrentActivePanel.BorderStyle = BorderStyle.None;
                    mk_CurrentActivePanel.Location = new Point( 0, 0 );
                    mk_CurrentActivePanel.Visible = true;
                }
            }
        }

        private void WP_SiteRemote_Load( object sender, EventArgs e )
        {
            if ( ReadServerSettings() )
            {
                ActiveSubArea = mk_RegistrationData.mb_Registered ? e_ActiveSubArea.Unregister : e_ActiveSubArea.Register;
            }
            else
            {
                ActiveSubArea = e_ActiveSubArea.NoService;
            }
        }

        private void AutoSelectActivePage()
        {
            ActiveSubArea = mk_RegistrationData.mb_Registered ? e_ActiveSubArea.Unregister : e_ActiveSubArea.Register;
        }

        private bool ReadServerSettings()
        {
            using ( k_ServiceClientBase<IClientRegistration> client = new k_ServiceClientBase<IClientRegistration>() )
            {
                try
                {
                    string s;
                    Int32 i;
                    Int32 timeout;
                    Guid partnerID = Guid.Empty;
                    client.Face.GetRegistrationData( out mk_RegistrationData.mb_Registered,
                        out s, out i, out timeout, out partnerID );

                    if ( mk_RegistrationData.mb_Registered )
                    {
                        mk_RegistrationData.ms_HostName = s;
                        mk_RegistrationData.mi_Port = i;
                    }
                    return true;
                }
                catch ( Exception ex )
                {
                    Trace.WriteLine( ex.Message );
                }
                return false;
            }
        }

        private void mk_RegisterButton_Click( object sender, EventArgs e )
        {
            if ( String.IsNullOrEmpty( mk_RegistrationData.ms_TerminalName ) )
                mk_RegistrationData.ms_TerminalName = SystemInformation.ComputerName;

            if ( String.IsNullOrEmpty( mk_RegistrationData.ms_HostName ) )
                mk_RegistrationData.ms_HostName = "www.remote-portal.example";

            if ( string.IsNullOrEmpty(mk_RegistrationData.ms_ClientVersion)) {
                Microsoft.Win32.RegistryKey SKKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( @"SOFTWARE\DRALEVIO\GarmeVan", false );
                if ( SKKey != null ) {
                    mk_RegistrationData.ms_ClientVersion = SKKey.GetValue( "build", "" ).ToString();
                }
            }

            RegisterDialog d;
            DialogResult r;
            do
            {
                d = new RegisterDialog( mk_RegistrationData );
                r = d.ShowDialog();
                if ( r != DialogResult.OK )
                {
                    return;
                }

                mk_RegistrationData = d.RegistrationData;
                string caption = null;
                string title = null;
                if ( String.IsNullOrEmpty( mk_RegistrationData.ms_TerminalName ) )
                {
                    caption = k_ResourceManager.RetriveString( "IDS_NAMETOOSHORT" );
                    title = k_ResourceManager.RetriveString( "IDS_INVALIDINPUT" );
                    MessageBox.Show( caption, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    continue;
                }

                if ( String.IsNullOrEmpty( mk_RegistrationData.ms_UserName ) || String.IsNullOrEmpty( mk_RegistrationData.ms_Password ) )
                {
                    caption = k_ResourceManager.RetriveString( "IDS_NOCREDENTIALS" );
                    title = k_ResourceManager.RetriveString( "IDS_INVALIDINPUT" );
                    MessageBox.Show( caption, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    continue;
                }
                break;
            }
            while ( true );

            Register( false );
        }

        private void Register( Boolean ab_Force )
        {
            mk_RegistrationJob = new BackgroundWorker();
            mk_RegistrationJob.DoWork += new DoWorkEventHandler( RegistrationJob_DoWork );
            mk_RegistrationJob.RunWorkerCompleted += new RunWorkerCompletedEventHandler( RegistrationJob_RunWorkerCompleted );

            mk_RegistrationJob.RunWorkerAsync( ab_Force );

            ActiveSubArea = e_ActiveSubArea.PleaseWait;
        }

        private void RegistrationJob_DoWork( object sender, DoWorkEventArgs e )
        {
            Boolean lb_Force = (Boolean)e.Argument;
            using ( k_ServiceClientBase<IClientRegistration> client = new k_ServiceClientBase<IClientRegistration>() )
            {
                try
                {
                    client.Face.Register( mk_RegistrationData.ms_UserName,
                        mk_RegistrationData.ms_Password,
                        mk_RegistrationData.ms_HostName,
                        mk_RegistrationData.mi_Port,
                        mk_RegistrationData.ms_TerminalName,
                        mk_RegistrationData.ms_Street1,
                        mk_RegistrationData.ms_City,
                        mk_RegistrationData.ms_PostalCode,
                        mk_RegistrationData.ms_State,
                        mk_RegistrationData.ms_Country,
                        mk_RegistrationData.ms_MobileNumber,
                        mk_RegistrationData.ms_ClientVersion,
                        ClientProductFeatures.k_ServiceMaintenance 
                            | ClientProductFeatures.k_MonitoringView | ClientProductFeatures.k_ScreenShot 
                            | ClientProductFeatures.k_ViewAvTvEvents | ClientProductFeatures.k_ViewLogFiles 
                            | ClientProductFeatures.k_ControlCmosDevice | ClientProductFeatures.k_ControlDialup 
                            | ClientProductFeatures.k_RemoteConfigFiles | ClientProductFeatures.k_RemoteShell 
                            | ClientProductFeatures.k_ShowUserName | ClientProductFeatures.k_ViewLogFileSizes,
                        mk_RegistrationData.ms_Notes,
                        lb_Force );

                    {
                        string s;
                        Int32 i;
                        Int32 timeout;
                        Guid partnerID = Guid.Empty;
                        client.Face.GetRegistrationData( out mk_RegistrationData.mb_Registered,
                            out s, out i, out timeout, out partnerID );

                        if ( !mk_RegistrationData.mb_Registered )
                            throw new ExternalException( "Fatal error on Register", E_UNEXPECTED );
                    }
                    mk_RegistrationResultException = null;
                }
                catch ( FaultException<Int32> fex )
                {
                    Trace.WriteLine( fex.Message );
                    mk_RegistrationResultException = new ExternalException( fex.Message, fex.Detail );
                }
                catch ( Exception ex )
                {
                    if ( ex is ExternalException )
                        mk_RegistrationResultException = (ExternalException)ex;
                    else
                        mk_RegistrationResultException = new ExternalException( ex.Message, E_FAIL );
                }
            }
            mb_RegistrationWasForced = lb_Force;
        }

        private void RegistrationJob_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            this.Invoke( new RunWorkerCompletedEventHandler( __RegisterMachineJob_RunWorkerCompleted ), sender, e );
        }

        private void __RegisterMachineJob_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            if ( true == e.Cancelled || mk_RegistrationResultException == null )
            {
                AutoSelectActivePage();
                return;
            }

            if ( mk_RegistrationResultException.ErrorCode == 201 )
            {
                if ( !mb_RegistrationWasForced )
                {
                    if ( DialogResult.Yes == MessageBox.Show( k_ResourceManager.RetriveString( "ReplaceMachineQstMsg" ),
                            k_ResourceManager.RetriveString( "RegisterDialogTitle" ),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
                    {
                        Register( true );
                        return;
                    }
                    ActiveSubArea = e_ActiveSubArea.Register;
                    return;
                }
                mk_RegistrationResultException = new ExternalException( mk_RegistrationResultException.Message, 202 );
            }

            MessageBox.Show( k_ResourceManager.RetriveString( "RegisterFailedMsg" ) + '\n' + GetClientExceptionText( mk_RegistrationResultException ),
                k_ResourceManager.RetriveString( "RegisterDialogTitle" ),
                 MessageBoxButtons.OK, MessageBoxIcon.Error );

            AutoSelectActivePage();

            if ( mk_RegistrationResultException.ErrorCode == 104 )
            {
                // Invalid Username/Password => redo ...
                this.BeginInvoke( new EventHandler( mk_RegisterButton_Click ), sender, e );
            }
        }

        private void mk_UnregisterButton_Click( object sender, EventArgs e )
        {
            UnregisterDialog ud = new UnregisterDialog();

            string caption, title;
            while ( true )
            {
                if ( ud.ShowDialog() != DialogResult.OK )
                {
                    return;
                }

                if ( !String.IsNullOrEmpty( ud.UserName ) && !String.IsNullOrEmpty( ud.Password ) )
                    break;
                caption = k_ResourceManager.RetriveString( "IDS_NOCREDENTIALS" );
                title = k_ResourceManager.RetriveString( "IDS_INVALIDINPUT" );
                MessageBox.Show( caption, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }

            LogoutDialog ld = new LogoutDialog( ud.UserName, ud.Password );
            if ( ld.ShowDialog() == DialogResult.OK )
            {
                mk_RegistrationData.mb_Registered = false;
                mk_RegistrationData.ms_UserName = string.Empty;
                mk_RegistrationData.ms_Password = String.Empty;
            }
            else
            {
                MessageBox.Show( k_ResourceManager.RetriveString( "UnregisterFailedMsg" ) + '\n' + GetClientExceptionText( ld.ResultException ),
                    k_ResourceManager.RetriveString( "UnregisterDialogTitle" ),
                    MessageBoxButtons.OK, MessageBoxIcon.Error );

                if ( ld.ResultException.ErrorCode == 104 )
                {
                    this.BeginInvoke( new EventHandler( mk_UnregisterButton_Click ), sender, e );
                    return;
                }
            }
                AutoSelectActivePage();
        }

        private void UnregisterPanel_VisibleChanged( object sender, EventArgs e )
        {
            mk_HostnameTextBox.Text = mk_RegistrationData.ms_HostName;
            mk_PortTextBox.Text = mk_RegistrationData.mi_Port.ToString();
        }

        private void mk_SignUpButton_Clicked( object sender, EventArgs e )
        {
            try
            {
                System.Diagnostics.Process.Start( "https://www.remote-portal.example/pub/signup/signup.aspx" );
            }
            catch
            {
            }
        }

        private void mk_SiteRemoteLinkLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                System.Diagnostics.Process.Start( "https://www.remote-portal.example/" );
            }
            catch
            {
            }
        }

        private void signUpTextBox_LinkClicked( object sender, LinkClickedEventArgs e ) {
            try {
                System.Diagnostics.Process.Start( "https://www.remote-portal.example/" );
            } catch {
            }
        }

        private void signUpTextBox_GotFocus( object sender, EventArgs e ) {
            // Set focus to parent to prevent focusing richtextbox
            ( (Control)sender ).Parent.Focus();
        }
        
        public static string GetClientExceptionText( ExternalException ak_Ex )
        {
            switch ( ak_Ex.ErrorCode )
            {
                case 104:
                    return k_ResourceManager.RetriveString( "WrongUserNameMsg" );
                case 115:
                    return k_ResourceManager.RetriveString( "MachineNotFoundMsg" );
                case 117:
                    return k_ResourceManager.RetriveString( "InsufficientRightsMsg" );
                case 202:
                    return k_ResourceManager.RetriveString( "MachineNameExistsMsg" );
                case 203:
                    return k_ResourceManager.RetriveString( "MachineInTrashcanMsg" );
                default:
                    break;
            }
            return ak_Ex.Message;
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WP_SiteRemote));
            RegisterPanel = new System.Windows.Forms.Panel();
            signUpGroupBox = new System.Windows.Forms.GroupBox();
            signUpTextBox = new System.Windows.Forms.RichTextBox();
            signUpButton = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label3 = new System.Windows.Forms.Label();
            mk_RegisterButton = new System.Windows.Forms.Button();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            UnregisterPanel = new System.Windows.Forms.Panel();
            groupBox3 = new System.Windows.Forms.GroupBox();
            label9 = new System.Windows.Forms.Label();
            button3 = new System.Windows.Forms.Button();
            comboBox1 = new System.Windows.Forms.ComboBox();
            mk_PortTextBox = new System.Windows.Forms.TextBox();
            mk_HostnameTextBox = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            label4 = new System.Windows.Forms.Label();
            mk_UnregisterButton = new System.Windows.Forms.Button();
            pictureBox2 = new System.Windows.Forms.PictureBox();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            NoServicePanel = new System.Windows.Forms.Panel();
            label12 = new System.Windows.Forms.Label();
            mk_WarningPictureBox = new System.Windows.Forms.PictureBox();
            SiteRemotePanel = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.FlowLayoutPanel();
            label10 = new System.Windows.Forms.Label();
            mk_MoreInfoLinkLabel = new System.Windows.Forms.LinkLabel();
            label11 = new System.Windows.Forms.Label();
            mk_SiteRemoteLinkLabel = new System.Windows.Forms.LinkLabel();
            PleaseWaitPanel = new System.Windows.Forms.Panel();
            label13 = new System.Windows.Forms.Label();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            RegisterPanel.SuspendLayout();
            signUpGroupBox.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            UnregisterPanel.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
            NoServicePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(mk_WarningPictureBox)).BeginInit();
            SiteRemotePanel.SuspendLayout();
            panel2.SuspendLayout();
            PleaseWaitPanel.SuspendLayout();
            SuspendLayout();
            // 
            // RegisterPanel
            // 
            RegisterPanel.AccessibleDescription = null;
            RegisterPanel.AccessibleName = null;
            resources.ApplyResources(RegisterPanel, "RegisterPanel");
            RegisterPanel.BackgroundImage = null;
            RegisterPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            RegisterPanel.Controls.Add(signUpGroupBox);
            RegisterPanel.Controls.Add(groupBox1);
            RegisterPanel.Controls.Add(pictureBox1);
            RegisterPanel.Controls.Add(label2);
            RegisterPanel.Controls.Add(label1);
            RegisterPanel.Font = null;
            RegisterPanel.Name = "RegisterPanel";
            // 
            // signUpGroupBox
            // 
            signUpGroupBox.AccessibleDescription = null;
            signUpGroupBox.AccessibleName = null;
            resources.ApplyResources(signUpGroupBox, "signUpGroupBox");
            signUpGroupBox.BackgroundImage = null;
            signUpGroupBox.Controls.Add(signUpTextBox);
            signUpGroupBox.Controls.Add(signUpButton);
            signUpGroupBox.Font = null;
            signUpGroupBox.MinimumSize = new System.Drawing.Size(386, 0);
            signUpGroupBox.Name = "signUpGroupBox";
            signUpGroupBox.TabStop = false;
            // 
            // signUpTextBox
            // 
            signUpTextBox.AccessibleDescription = null;
            signUpTextBox.AccessibleName = null;
            resources.ApplyResources(signUpTextBox, "signUpTextBox");
            signUpTextBox.BackColor = System.Drawing.SystemColors.Control;
            signUpTextBox.BackgroundImage = null;
            signUpTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            signUpTextBox.Cursor = System.Windows.Forms.Cursors.Default;
            signUpTextBox.Font = null;
            signUpTextBox.Name = "signUpTextBox";
            signUpTextBox.ReadOnly = true;
            signUpTextBox.TabStop = false;
            signUpTextBox.LinkClicked += signUpTextBox_LinkClicked;
            signUpTextBox.GotFocus += signUpTextBox_GotFocus;
            // 
            // signUpButton
            // 
            signUpButton.AccessibleDescription = null;
            signUpButton.AccessibleName = null;
            resources.ApplyResources(signUpButton, "signUpButton");
            signUpButton.BackgroundImage = null;
            signUpButton.Font = null;
            signUpButton.Image = global::SiteRemoteDll.Properties.Resources.sign_up;
            signUpButton.Name = "signUpButton";
            signUpButton.UseVisualStyleBackColor = true;
            signUpButton.Click += new System.EventHandler(this.mk_SignUpButton_Clicked);
            // 
            // groupBox1
            // 
            groupBox1.AccessibleDescription = null;
            groupBox1.AccessibleName = null;
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.BackgroundImage = null;
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(mk_RegisterButton);
            groupBox1.Font = null;
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // label3
            // 
            label3.AccessibleDescription = null;
            label3.AccessibleName = null;
            resources.ApplyResources(label3, "label3");
            label3.Font = null;
            label3.Name = "label3";
            // 
            // mk_RegisterButton
            // 
            mk_RegisterButton.AccessibleDescription = null;
            mk_RegisterButton.AccessibleName = null;
            resources.ApplyResources(mk_RegisterButton, "mk_RegisterButton");
            mk_RegisterButton.BackgroundImage = null;
            mk_RegisterButton.Font = null;
            mk_RegisterButton.Image = Properties.Resources.register;
            mk_RegisterButton.Name = "mk_RegisterButton";
            mk_RegisterButton.UseVisualStyleBackColor = true;
            mk_RegisterButton.Click += new System.EventHandler(mk_RegisterButton_Click);
            // 
            // pictureBox1
            // 
            pictureBox1.AccessibleDescription = null;
            pictureBox1.AccessibleName = null;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            pictureBox1.BackgroundImage = null;
            pictureBox1.Font = null;
            pictureBox1.Image = global::SiteRemoteDll.Properties.Resources.led_red;
            pictureBox1.ImageLocation = null;
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // label2
            // 
            label2.AccessibleDescription = null;
            label2.AccessibleName = null;
            resources.ApplyResources(label2, "label2");
            label2.Font = null;
            label2.Name = "label2";
            // 
            // label1
            // 
            label1.AccessibleDescription = null;
            label1.AccessibleName = null;
            resources.ApplyResources(label1, "label1");
            label1.Font = null;
            label1.Name = "label1";
            // 
            // UnregisterPanel
            // 
            UnregisterPanel.AccessibleDescription = null;
            UnregisterPanel.AccessibleName = null;
            resources.ApplyResources(UnregisterPanel, "UnregisterPanel");
            UnregisterPanel.BackColor = System.Drawing.SystemColors.Control;
            UnregisterPanel.BackgroundImage = null;
            UnregisterPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            UnregisterPanel.Controls.Add(groupBox3);
            UnregisterPanel.Controls.Add(mk_PortTextBox);
            UnregisterPanel.Controls.Add(mk_HostnameTextBox);
            UnregisterPanel.Controls.Add(label8);
            UnregisterPanel.Controls.Add(label7);
            UnregisterPanel.Controls.Add(groupBox2);
            UnregisterPanel.Controls.Add(pictureBox2);
            UnregisterPanel.Controls.Add(label5);
            UnregisterPanel.Controls.Add(label6);
            UnregisterPanel.Font = null;
            UnregisterPanel.Name = "UnregisterPanel";
            UnregisterPanel.VisibleChanged += new System.EventHandler(UnregisterPanel_VisibleChanged);
            // 
            // groupBox3
            // 
            groupBox3.AccessibleDescription = null;
            groupBox3.AccessibleName = null;
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.BackgroundImage = null;
            groupBox3.Controls.Add(label9);
            groupBox3.Controls.Add(button3);
            groupBox3.Controls.Add(comboBox1);
            groupBox3.Font = null;
            groupBox3.Name = "groupBox3";
            groupBox3.TabStop = false;
            // 
            // label9
            // 
            label9.AccessibleDescription = null;
            label9.AccessibleName = null;
            resources.ApplyResources(label9, "label9");
            label9.Font = null;
            label9.Name = "label9";
            // 
            // button3
            // 
            button3.AccessibleDescription = null;
            button3.AccessibleName = null;
            resources.ApplyResources(button3, "button3");
            button3.BackgroundImage = null;
            button3.Font = null;
            button3.Name = "button3";
            button3.UseVisualStyleBackColor = true;
            // 
            // comboBox1
            // 
            comboBox1.AccessibleDescription = null;
            comboBox1.AccessibleName = null;
            resources.ApplyResources(comboBox1, "comboBox1");
            comboBox1.BackgroundImage = null;
            comboBox1.Font = null;
            comboBox1.FormattingEnabled = true;
            comboBox1.Name = "comboBox1";
            // 
            // mk_PortTextBox
            // 
            mk_PortTextBox.AccessibleDescription = null;
            mk_PortTextBox.AccessibleName = null;
            resources.ApplyResources(mk_PortTextBox, "mk_PortTextBox");
            mk_PortTextBox.BackgroundImage = null;
            mk_PortTextBox.Font = null;
            mk_PortTextBox.Name = "mk_PortTextBox";
            mk_PortTextBox.ReadOnly = true;
            // 
            // mk_HostnameTextBox
            // 
            mk_HostnameTextBox.AccessibleDescription = null;
            mk_HostnameTextBox.AccessibleName = null;
            resources.ApplyResources(mk_HostnameTextBox, "mk_HostnameTextBox");
            mk_HostnameTextBox.BackgroundImage = null;
            mk_HostnameTextBox.Font = null;
            mk_HostnameTextBox.Name = "mk_HostnameTextBox";
            mk_HostnameTextBox.ReadOnly = true;
            // 
            // label8
            // 
            label8.AccessibleDescription = null;
            label8.AccessibleName = null;
            resources.ApplyResources(label8, "label8");
            label8.Font = null;
            label8.Name = "label8";
            // 
            // label7
            // 
            label7.AccessibleDescription = null;
            label7.AccessibleName = null;
            resources.ApplyResources(label7, "label7");
            label7.Font = null;
            label7.Name = "label7";
            // 
            // groupBox2
            // 
            groupBox2.AccessibleDescription = null;
            groupBox2.AccessibleName = null;
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.BackgroundImage = null;
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(mk_UnregisterButton);
            groupBox2.Font = null;
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // label4
            // 
            label4.AccessibleDescription = null;
            label4.AccessibleName = null;
            resources.ApplyResources(label4, "label4");
            label4.Font = null;
            label4.Name = "label4";
            // 
            // mk_UnregisterButton
            // 
            mk_UnregisterButton.AccessibleDescription = null;
            mk_UnregisterButton.AccessibleName = null;
            resources.ApplyResources(mk_UnregisterButton, "mk_UnregisterButton");
            mk_UnregisterButton.BackgroundImage = null;
            mk_UnregisterButton.Font = null;
            mk_UnregisterButton.Image = global::SiteRemoteDll.Properties.Resources.unregister;
            mk_UnregisterButton.Name = "mk_UnregisterButton";
            mk_UnregisterButton.UseVisualStyleBackColor = true;
            mk_UnregisterButton.Click += new System.EventHandler(mk_UnregisterButton_Click);
            // 
            // pictureBox2
            // 
            pictureBox2.AccessibleDescription = null;
            pictureBox2.AccessibleName = null;
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.BackColor = System.Drawing.SystemColors.Control;
            pictureBox2.BackgroundImage = null;
            pictureBox2.Font = null;
            pictureBox2.Image = global::SiteRemoteDll.Properties.Resources.check_green;
            pictureBox2.ImageLocation = null;
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // label5
            // 
            label5.AccessibleDescription = null;
            label5.AccessibleName = null;
            resources.ApplyResources(label5, "label5");
            label5.Font = null;
            label5.Name = "label5";
            // 
            // label6
            // 
            label6.AccessibleDescription = null;
            label6.AccessibleName = null;
            resources.ApplyResources(label6, "label6");
            label6.Font = null;
            label6.Name = "label6";
            // 
            // NoServicePanel
            // 
            NoServicePanel.AccessibleDescription = null;
            NoServicePanel.AccessibleName = null;
            resources.ApplyResources(NoServicePanel, "NoServicePanel");
            NoServicePanel.BackgroundImage = null;
            NoServicePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            NoServicePanel.Controls.Add(label12);
            NoServicePanel.Controls.Add(mk_WarningPictureBox);
            NoServicePanel.Font = null;
            NoServicePanel.Name = "NoServicePanel";
            // 
            // label12
            // 
            label12.AccessibleDescription = null;
            label12.AccessibleName = null;
            resources.ApplyResources(label12, "label12");
            label12.Font = null;
            label12.Name = "label12";
            // 
            // mk_WarningPictureBox
            // 
            mk_WarningPictureBox.AccessibleDescription = null;
            mk_WarningPictureBox.AccessibleName = null;
            resources.ApplyResources(mk_WarningPictureBox, "mk_WarningPictureBox");
            mk_WarningPictureBox.BackgroundImage = null;
            mk_WarningPictureBox.Font = null;
            mk_WarningPictureBox.ImageLocation = null;
            mk_WarningPictureBox.Name = "mk_WarningPictureBox";
            mk_WarningPictureBox.TabStop = false;
            // 
            // SiteRemotePanel
            // 
            SiteRemotePanel.AccessibleDescription = null;
            SiteRemotePanel.AccessibleName = null;
            resources.ApplyResources(SiteRemotePanel, "SiteRemotePanel");
            SiteRemotePanel.BackgroundImage = null;
            SiteRemotePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            SiteRemotePanel.Controls.Add(panel2);
            SiteRemotePanel.Font = null;
            SiteRemotePanel.Name = "SiteRemotePanel";
            // 
            // panel2
            // 
            panel2.AccessibleDescription = null;
            panel2.AccessibleName = null;
            resources.ApplyResources(panel2, "panel2");
            panel2.BackgroundImage = null;
            panel2.Controls.Add(label10);
            panel2.Controls.Add(mk_MoreInfoLinkLabel);
            panel2.Controls.Add(label11);
            panel2.Controls.Add(mk_SiteRemoteLinkLabel);
            panel2.Font = null;
            panel2.Name = "panel2";
            // 
            // label10
            // 
            label10.AccessibleDescription = null;
            label10.AccessibleName = null;
            resources.ApplyResources(label10, "label10");
            label10.Font = null;
            label10.Name = "label10";
            // 
            // mk_MoreInfoLinkLabel
            // 
            mk_MoreInfoLinkLabel.AccessibleDescription = null;
            mk_MoreInfoLinkLabel.AccessibleName = null;
            resources.ApplyResources(mk_MoreInfoLinkLabel, "mk_MoreInfoLinkLabel");
            mk_MoreInfoLinkLabel.Font = null;
            mk_MoreInfoLinkLabel.Name = "mk_MoreInfoLinkLabel";
            mk_MoreInfoLinkLabel.TabStop = true;
            mk_MoreInfoLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(mk_SiteRemoteLinkLabel_LinkClicked);
            // 
            // label11
            // 
            label11.AccessibleDescription = null;
            label11.AccessibleName = null;
            resources.ApplyResources(label11, "label11");
            label11.Font = null;
            label11.Name = "label11";
            // 
            // mk_SiteRemoteLinkLabel
            // 
            mk_SiteRemoteLinkLabel.AccessibleDescription = null;
            mk_SiteRemoteLinkLabel.AccessibleName = null;
            resources.ApplyResources(mk_SiteRemoteLinkLabel, "mk_SiteRemoteLinkLabel");
            mk_SiteRemoteLinkLabel.Font = null;
            mk_SiteRemoteLinkLabel.Name = "mk_SiteRemoteLinkLabel";
            mk_SiteRemoteLinkLabel.TabStop = true;
            mk_SiteRemoteLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(mk_SiteRemoteLinkLabel_LinkClicked);
            // 
            // PleaseWaitPanel
            // 
            PleaseWaitPanel.AccessibleDescription = null;
            PleaseWaitPanel.AccessibleName = null;
            resources.ApplyResources(PleaseWaitPanel, "PleaseWaitPanel");
            PleaseWaitPanel.BackgroundImage = null;
            PleaseWaitPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            PleaseWaitPanel.Controls.Add(label13);
            PleaseWaitPanel.Controls.Add(progressBar1);
            PleaseWaitPanel.Font = null;
            PleaseWaitPanel.Name = "PleaseWaitPanel";
            // 
            // label13
            // 
            label13.AccessibleDescription = null;
            label13.AccessibleName = null;
            resources.ApplyResources(label13, "label13");
            label13.Font = null;
            label13.Name = "label13";
            // 
            // progressBar1
            // 
            progressBar1.AccessibleDescription = null;
            progressBar1.AccessibleName = null;
            resources.ApplyResources(progressBar1, "progressBar1");
            progressBar1.BackgroundImage = null;
            progressBar1.Font = null;
            progressBar1.MarqueeAnimationSpeed = 25;
            progressBar1.Name = "progressBar1";
            progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            progressBar1.Value = 100;
            // 
            // WP_SiteRemote
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackgroundImage = null;
            ControlBox = false;
            Controls.Add(PleaseWaitPanel);
            Controls.Add(SiteRemotePanel);
            Controls.Add(NoServicePanel);
            Controls.Add(UnregisterPanel);
            Controls.Add(RegisterPanel);
            Font = null;
            Icon = null;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WP_SiteRemote";
            TransparencyKey = System.Drawing.Color.Magenta;
            Load += new EventHandler(WP_SiteRemote_Load);
            RegisterPanel.ResumeLayout(false);
            RegisterPanel.PerformLayout();
            signUpGroupBox.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            UnregisterPanel.ResumeLayout(false);
            UnregisterPanel.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
            NoServicePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(mk_WarningPictureBox)).EndInit();
            SiteRemotePanel.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            PleaseWaitPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
