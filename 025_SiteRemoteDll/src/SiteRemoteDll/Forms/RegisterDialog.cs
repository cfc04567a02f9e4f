namespace SiteRemoteDll.Forms
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Windows.Forms;
    using Dralevio.Longinus.Client.Service;

    /// <summary>
    /// A dialog of labelled text boxes with OK and Cancel; each box is named after the value it
    /// edits.
    /// </summary>
    public class k_InputDialog : Form
    {
        /// <summary>
        /// Y position of the next row, in pixels.
        /// </summary>
        private int mi_Top = 12;

        protected k_InputDialog(string as_Title)
        {
            Text = as_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
        }

        /// <summary>
        /// The box's Name is the key Field looks it up by. The label sits 3 pixels lower so its
        /// text lines up with the box.
        /// </summary>
        protected TextBox AddField(string as_Label, string as_Name, string as_Value, bool ab_Password = false)
        {
            Controls.Add(new Label { Text = as_Label, Location = new Point(12, mi_Top + 3), Size = new Size(110, 20) });
            TextBox lk_Box = new TextBox { Name = as_Name, Text = as_Value, Location = new Point(125, mi_Top), Size = new Size(220, 20), UseSystemPasswordChar = ab_Password };
            Controls.Add(lk_Box);
            // Rows are 28 pixels apart. With 12 fields, mi_Top goes from 12 to 12 + 12 × 28 = 348.
            mi_Top += 28;
            return lk_Box;
        }

        protected void AddButtons()
        {
            Button lk_Ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(189, mi_Top + 8) };
            Button lk_Cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(270, mi_Top + 8) };
            Controls.Add(lk_Ok);
            Controls.Add(lk_Cancel);
            AcceptButton = lk_Ok;
            CancelButton = lk_Cancel;
            // Leaves room below the last row for the buttons. With mi_Top 348, the buttons sit at
            // 356 and the client area is 392 high.
            ClientSize = new Size(357, mi_Top + 44);
        }

        protected string Field(string as_Name)
        {
            // An unknown name makes Controls[as_Name] null and throws. The value comes back
            // trimmed.
            return Controls[as_Name].Text.Trim();
        }
    }

    /// <summary>Asks for the machine's name, the server and account, and the address to register with.</summary>
    public class RegisterDialog : k_InputDialog
    {
        /// <summary>
        /// Pairs of label and field name. The field name is both a public field of
        /// k_RegistrationData and the text box's name, so the array must stay even-length with
        /// names at odd indices.
        /// </summary>
        private static readonly string[] mk_Fields =
        {
            "Machine name", "ms_TerminalName", "Server", "ms_HostName", "Port", "mi_Port", "User name", "ms_UserName",
            "Password", "ms_Password", "Street", "ms_Street1", "City", "ms_City", "Postal code", "ms_PostalCode",
            "State", "ms_State", "Country", "ms_Country", "Mobile number", "ms_MobileNumber", "Notes", "ms_Notes"
        };

        public RegisterDialog(k_RegistrationData ak_Data) : base(k_ResourceManager.RetriveString("RegisterDialogTitle"))
        {
            RegistrationData = ak_Data;
            for (int i = 0; i < mk_Fields.Length; i += 2)
            {
                // Convert.ToString turns a null field value into an empty box. Only ms_Password is
                // masked.
                AddField(mk_Fields[i], mk_Fields[i + 1], Convert.ToString(typeof(k_RegistrationData).GetField(mk_Fields[i + 1]).GetValue(ak_Data)), mk_Fields[i + 1] == "ms_Password");
            }

            AddButtons();
        }

        /// <summary>The data with the values entered, once the dialog is closed with OK.</summary>
        public k_RegistrationData RegistrationData { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            int li_Port;
            // A port that is not an integer keeps the dialog open.
            if (DialogResult == DialogResult.OK && !int.TryParse(Field("mi_Port"), out li_Port))
            {
                e.Cancel = true;
                return;
            }

            if (DialogResult == DialogResult.OK)
            {
                // Writes back into the object given to the constructor, so the caller's data
                // changes, and only on OK. ChangeType converts each trimmed text to the field's
                // type; the port was already checked to parse.
                for (int i = 1; i < mk_Fields.Length; i += 2)
                {
                    var lk_Field = typeof(k_RegistrationData).GetField(mk_Fields[i]);
                    lk_Field.SetValue(RegistrationData, Convert.ChangeType(Field(mk_Fields[i]), lk_Field.FieldType));
                }
            }

            base.OnFormClosing(e);
        }
    }

    /// <summary>Asks for the account that may unregister the machine.</summary>
    public class UnregisterDialog : k_InputDialog
    {
        public UnregisterDialog() : base(k_ResourceManager.RetriveString("UnregisterDialogTitle"))
        {
            AddField("User name", "UserName", "");
            AddField("Password", "Password", "", true);
            AddButtons();
        }

        public string UserName { get { return Field("UserName"); } }
        public string Password { get { return Field("Password"); } }
    }

    /// <summary>
    /// Unregisters the machine with the account while it shows that it is busy; closes with OK
    /// when the service did, else with the service's refusal in ResultException.
    /// </summary>
    public class LogoutDialog : Form
    {
        /// <summary>
        /// ControlBox is off, so the user cannot close this dialog; it closes itself when the
        /// worker completes.
        /// </summary>
        private readonly string ms_UserName, ms_Password;
        private readonly BackgroundWorker mk_Worker = new BackgroundWorker();

        public LogoutDialog(string as_UserName, string as_Password)
        {
            ms_UserName = as_UserName;
            ms_Password = as_Password;
            Text = k_ResourceManager.RetriveString("UnregisterDialogTitle");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = ShowInTaskbar = false;
            ClientSize = new Size(300, 70);
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 24), Size = new Size(276, 20) });
            mk_Worker.DoWork += Unregister;
            // Setting DialogResult closes the modal dialog: OK when Unregister left no exception,
            // Abort otherwise.
            mk_Worker.RunWorkerCompleted += (s, e) => DialogResult = ResultException == null ? DialogResult.OK : DialogResult.Abort;
        }

        public ExternalException ResultException { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Started only once shown, so the busy bar is visible while the service is called.
            mk_Worker.RunWorkerAsync();
        }

        private void Unregister(object sender, DoWorkEventArgs e)
        {
            using (k_ServiceClientBase<IClientRegistration> client = new k_ServiceClientBase<IClientRegistration>())
            {
                try
                {
                    client.Face.Unregister(ms_UserName, ms_Password);
                }
                catch (FaultException<int> fex)
                {
                    Trace.WriteLine(fex.Message);
                    // The fault's integer detail becomes the error code.
                    ResultException = new ExternalException(fex.Message, fex.Detail);
                }
                catch (Exception ex)
                {
                    // Other failures keep an ExternalException, such as a COMException, as is;
                    // anything else gets E_FAIL.
                    ResultException = ex as ExternalException ?? new ExternalException(ex.Message, unchecked((int)0x80004005));
                }
            }
        }
    }
}
