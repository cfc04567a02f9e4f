using System;
using System.Drawing;
using System.Windows.Forms;

namespace Keyboard_Remapper
{
    /// <summary>
    /// One hot key of the Remapper's list. Its cells hold the editors (key, Alt, Ctrl, Shift,
    /// Windows, function, macro, sound, browse and remove), which k_ContainerListView lays over
    /// them; the properties read and set those editors. Every edit raises OnChange, and the first
    /// key set raises OnFirstFill once.
    /// </summary>
    public class KeyRow : ListViewItem
    {
        /// <summary>
        /// Names of the functions, indexed by function id. The ids the program names are 0 text
        /// macro, 1 key remap, 5 scroll, 13 browser URL and 14 script; the others keep their number.
        /// </summary>
        private static readonly string[] ms_Functions = { "Text macro", "Remap key", "Function 2",
            "Function 3", "Function 4", "Scroll down", "Function 6", "Function 7", "Function 8",
            "Function 9", "Function 10", "Function 11", "Function 12", "Browser URL", "Script" };

        private TextBox mk_Key = new TextBox();
        private CheckBox mk_Alt = new CheckBox();
        private CheckBox mk_Ctrl = new CheckBox();
        private CheckBox mk_Shift = new CheckBox();
        private CheckBox mk_Windows = new CheckBox();
        private ComboBox mk_Function = new ComboBox();
        private Panel mk_MacroCell = new Panel();
        private TextBox mk_Macro = new TextBox();
        private ComboBox mk_MappedKey = new ComboBox();
        private TextBox mk_Sound = new TextBox();
        private Button mk_Browse = new Button();
        private Button mk_Remove = new Button();
        private Keys mk_KeyCode = Keys.None;
        private bool mb_Filled;

        public event FirstFill OnFirstFill;
        public event EventHandler OnChange;

        public KeyRow()
        {
            // The key box takes the next key pressed in it, Tab and arrows included.
            mk_Key.ReadOnly = true;
            mk_Key.BackColor = SystemColors.Window;
            mk_Key.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs e) { e.IsInputKey = true; };
            mk_Key.KeyDown += new KeyEventHandler(mk_Key_KeyDown);
            mk_Function.DropDownStyle = ComboBoxStyle.DropDownList;
            mk_Function.Items.AddRange(ms_Functions);
            mk_Function.SelectedIndex = 0;
            mk_MappedKey.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (MappedKeys lk_Key in Enum.GetValues(typeof(MappedKeys)))
                mk_MappedKey.Items.Add(lk_Key);
            mk_MappedKey.SelectedIndex = 0;
            mk_Macro.Dock = DockStyle.Fill;
            mk_MappedKey.Dock = DockStyle.Fill;
            mk_MacroCell.Controls.Add(mk_Macro);
            mk_MacroCell.Controls.Add(mk_MappedKey);
            mk_Browse.Text = "...";
            mk_Remove.Text = "Remove";
            mk_Remove.Enabled = false;
            ShowMacroEditor();

            Control[] lk_Cells = { mk_Key, mk_Alt, mk_Ctrl, mk_Shift, mk_Windows, mk_Function, mk_MacroCell,
                mk_Sound, mk_Browse, mk_Remove };
            SubItems[0].Tag = lk_Cells[0];
            for (int li_Cell = 1; li_Cell < lk_Cells.Length; li_Cell++)
                SubItems.Add(string.Empty).Tag = lk_Cells[li_Cell];

            EventHandler lk_Changed = new EventHandler(Editor_Changed);
            mk_Alt.CheckedChanged += lk_Changed;
            mk_Ctrl.CheckedChanged += lk_Changed;
            mk_Shift.CheckedChanged += lk_Changed;
            mk_Windows.CheckedChanged += lk_Changed;
            mk_Function.SelectedIndexChanged += lk_Changed;
            mk_Macro.TextChanged += lk_Changed;
            mk_MappedKey.SelectedIndexChanged += lk_Changed;
            mk_Sound.TextChanged += lk_Changed;
            mk_Browse.Click += new EventHandler(mk_Browse_Click);
            mk_Remove.Click += new EventHandler(mk_Remove_Click);
        }

        private string ms_InstallDir;
        /// <summary>
        /// The kiosk's installation folder, where the sound dialog opens.
        /// </summary>
        public string InstallDir
        {
            get { return ms_InstallDir; }
            set { ms_InstallDir = value; }
        }

        public Keys KeyCode
        {
            get { return mk_KeyCode; }
            set
            {
                bool lb_FirstFill = !mb_Filled && value != Keys.None;
                mk_KeyCode = value;
                mk_Key.Text = value == Keys.None ? string.Empty : value.ToString();
                if (lb_FirstFill)
                {
                    // The blank row at the end cannot be removed; a filled one can.
                    mb_Filled = true;
                    mk_Remove.Enabled = true;
                }
                Editor_Changed(this, EventArgs.Empty);
                if (lb_FirstFill && OnFirstFill != null)
                    OnFirstFill();
            }
        }

        public bool Alt
        {
            get { return mk_Alt.Checked; }
            set { mk_Alt.Checked = value; }
        }

        public bool Ctrl
        {
            get { return mk_Ctrl.Checked; }
            set { mk_Ctrl.Checked = value; }
        }

        public bool Shift
        {
            get { return mk_Shift.Checked; }
            set { mk_Shift.Checked = value; }
        }

        public bool Windows
        {
            get { return mk_Windows.Checked; }
            set { mk_Windows.Checked = value; }
        }

        /// <summary>
        /// Function id, the index into the function list.
        /// </summary>
        public int Function
        {
            get { return mk_Function.SelectedIndex; }
            set { mk_Function.SelectedIndex = value; }
        }

        /// <summary>
        /// Text of a text macro, URL of a browser hot key or name of a script.
        /// </summary>
        public string Macro
        {
            get { return mk_Macro.Text; }
            set { mk_Macro.Text = value; }
        }

        /// <summary>
        /// Target key of a remap. A key the list does not name is added to it.
        /// </summary>
        public MappedKeys MacroObject
        {
            get { return (MappedKeys)mk_MappedKey.SelectedItem; }
            set
            {
                if (!mk_MappedKey.Items.Contains(value))
                    mk_MappedKey.Items.Add(value);
                mk_MappedKey.SelectedItem = value;
            }
        }

        /// <summary>
        /// Path of the sound played with the hot key; empty for none.
        /// </summary>
        public string Sound
        {
            get { return mk_Sound.Text; }
            set { mk_Sound.Text = value; }
        }

        private void mk_Key_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
            // Modifiers alone are not hot keys: they have their own boxes.
            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Menu ||
                e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
                return;
            KeyCode = e.KeyCode;
        }

        private void Editor_Changed(object sender, EventArgs e)
        {
            if (sender == mk_Function)
                ShowMacroEditor();
            if (OnChange != null)
                OnChange(this, EventArgs.Empty);
        }

        /// <summary>
        /// A remap picks its target key from a list; text macros, URLs and scripts take text; the
        /// other functions take nothing.
        /// </summary>
        private void ShowMacroEditor()
        {
            mk_MappedKey.Visible = Function == 1;
            mk_Macro.Visible = Function == 0 || Function == 13 || Function == 14;
        }

        private void mk_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog lk_Dialog = new OpenFileDialog();
            lk_Dialog.Filter = "Sounds (*.wav)|*.wav";
            lk_Dialog.InitialDirectory = InstallDir;
            if (lk_Dialog.ShowDialog() == DialogResult.OK)
                Sound = lk_Dialog.FileName;
        }

        private void mk_Remove_Click(object sender, EventArgs e)
        {
            ListView.Items.Remove(this);
            Editor_Changed(this, EventArgs.Empty);
        }
    }
}
