/*
 * Tests the Keyboard Remapper's main window on a real message loop. Each test sets or clears the
 * registry's HotKeyFile value, shows a Remapper, works its menus, toolbar and per-row cell
 * controls, and compares the rows or the saved XML with expected values. Message boxes and file
 * dialogs block the calling code, so their answers must be queued with Answer before the click
 * that opens them. A Forms timer ticking inside the modal loop then clicks the matching button and
 * records message box texts. The constructor copies a sample hot-key file into a fresh temporary
 * folder and points InstallDir at it; Dispose restores both registry values and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Keyboard_Remapper;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Drives the Keyboard Remapper's window under Xvfb as a user does: menus and toolbar are
    /// clicked, the row editors filled in, keys pressed through xdotool, and the message boxes and
    /// file dialogs the program opens are answered from a timer while they are shown.
    /// </summary>
    public class KeyboardRemapperTests : IDisposable
    {
        /// <summary>
        /// Registry key holding the InstallDir and HotKeyFile values; the tests write them, and
        /// Dispose puts back what was there before.
        /// </summary>
        const string GarmeVanKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\GarmeVan";
        /// <summary>
        /// The program's own message texts, so assertions compare against exactly what its message
        /// boxes show.
        /// </summary>
        static readonly ResourceManager Strings = new ResourceManager( "Keyboard_Remapper.Strings", typeof( Remapper ).Assembly );
        /// <summary>
        /// How Rows() renders an empty row: key code 0, four false modifiers, function 0, and empty
        /// macro, target and sound. Each expected list in these tests ends with one such row.
        /// </summary>
        const string Blank = "0|False|False|False|False|0|||";

        /// <summary>
        /// A new name for every test instance; xUnit creates an instance per test, so tests share
        /// no files.
        /// </summary>
        readonly string dir = Path.Combine( Path.GetTempPath(), "remapper-" + Guid.NewGuid().ToString( "N" ) );
        readonly string hotKeys;
        /// <summary>
        /// Field initializers run before the constructor body, so these capture the values before
        /// it overwrites InstallDir.
        /// </summary>
        readonly object savedInstallDir = Registry.GetValue( GarmeVanKey, "InstallDir", null );
        readonly object savedHotKeyFile = Registry.GetValue( GarmeVanKey, "HotKeyFile", null );
        readonly Queue<string> answers = new Queue<string>();
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// Dialogs already handled, so one that is still visible while it closes is not answered a
        /// second time.
        /// </summary>
        readonly HashSet<Form> answered = new HashSet<Form>();
        System.Windows.Forms.Timer answerer;
        Remapper form;

        public KeyboardRemapperTests()
        {
            // A copy of the sample installation's hot-key file, so that saving leaves the sample alone.
            Directory.CreateDirectory( dir );
            hotKeys = Path.Combine( dir, "HotKeys.xml" );
            string sample = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder until a folder holding stubs is found.
            // TrimEnd('/') makes GetDirectoryName drop the last folder: "/a/bin/" becomes "/a/bin"
            // and then "/a".
            while ( !Directory.Exists( Path.Combine( sample, "stubs" ) ) )
                sample = Path.GetDirectoryName( sample.TrimEnd( '/' ) );
            File.Copy( Path.Combine( sample, "stubs", "GarmeVanInstallation", "HotKeys.xml" ), hotKeys );
            Registry.SetValue( GarmeVanKey, "InstallDir", dir + "/" );
            // Mono's file dialogs start on the desktop folder and first complain where it is missing.
            Environment.SetEnvironmentVariable( "XDG_DESKTOP_DIR", dir );
        }

        public void Dispose()
        {
            // Closing a form that is still open can ask about unsaved changes and then about
            // activation, so two No answers are queued first.
            if ( form != null && !form.IsDisposed )
            {
                Answer( "No", "No" );
                form.Close();
            }
            if ( answerer != null )
                answerer.Dispose();
            // Puts back the values captured at construction; a value that did not exist before is
            // deleted.
            SetRegistry( "InstallDir", savedInstallDir );
            SetRegistry( "HotKeyFile", savedHotKeyFile );
            Directory.Delete( dir, true );
        }

        static void SetRegistry( string name, object value )
        {
            // Null means delete, since Registry.SetValue does not accept null; the false argument
            // makes an absent value no error.
            if ( value != null )
                Registry.SetValue( GarmeVanKey, name, value );
            else
                using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\DRALEVIO\GarmeVan", true ) )
                    key.DeleteValue( name, false );
        }

        /// <summary>
        /// Start(null) removes HotKeyFile so the window opens with no file. Pump lets the load and
        /// layout messages run before the test inspects controls.
        /// </summary>
        void Start( string hotKeyFile )
        {
            SetRegistry( "HotKeyFile", hotKeyFile );
            form = new Remapper();
            form.Show();
            Pump();
        }

        static void Pump()
        {
            // Twenty rounds of DoEvents with 5 ms sleeps, about 100 ms in all, so work posted to
            // the message loop runs before the next assertion.
            for ( int i = 0; i < 20; i++ )
            {
                Application.DoEvents();
                Thread.Sleep( 5 );
            }
        }

        /// <summary>
        /// Queues the answers to the next modal windows: a button's text, or a path that is typed
        /// into a file dialog's name box before its Open or Save button is clicked.
        /// </summary>
        void Answer( params string[] given )
        {
            foreach ( string answer in given )
                answers.Enqueue( answer );
            // Only one timer is ever created; later calls just add to the queue it reads.
            if ( answerer != null )
                return;
            // A Forms timer ticks on the UI thread, including inside the loop that a modal dialog
            // runs, so it can answer while the test's own call is still blocked.
            answerer = new System.Windows.Forms.Timer { Interval = 50 };
            answerer.Tick += delegate
            {
                // Takes the last modal, visible form not yet answered, in the order of OpenForms.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault( f => f.Modal && f.Visible && !answered.Contains( f ) );
                if ( dialog == null )
                    return;
                // With nothing queued, the dialog is closed and noted as unexpected, so a missing
                // answer shows up in messages instead of hanging the test.
                if ( answers.Count == 0 )
                {
                    answered.Add( dialog );
                    messages.Add( "unexpected " + dialog.Text );
                    dialog.Close();
                    return;
                }
                // Peeked, not dequeued, so the answer stays queued when the dialog is not ready
                // yet.
                string answer = answers.Peek();
                List<Control> controls = Descendants( dialog ).ToList();
                ComboBox name = null;
                string buttonText = answer;
                // A slash marks a path. It is typed into the editable combo box that holds the
                // file name, and the button is Save if the dialog has one, otherwise Open; "Yes"
                // or "Cancel" is simply the button text.
                if ( answer.Contains( "/" ) )
                {
                    name = controls.OfType<ComboBox>().FirstOrDefault( c => c.DropDownStyle == ComboBoxStyle.DropDown );
                    buttonText = controls.OfType<Button>().Any( b => b.Text == "Save" ) ? "Save" : "Open";
                }
                Button button = controls.OfType<Button>().FirstOrDefault( b => b.Text == buttonText );
                // A dialog that is shown before its controls are built is answered on a later tick.
                if ( button == null || ( answer.Contains( "/" ) && name == null ) )
                    return;
                answered.Add( dialog );
                answers.Dequeue();
                // The message box form's private msgbox_text field; dialogs without it, such as
                // file dialogs, add nothing to messages.
                FieldInfo text = dialog.GetType().GetField( "msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance );
                if ( text != null )
                    messages.Add( (string) text.GetValue( dialog ) );
                if ( name != null )
                    name.Text = answer;
                // Clicking closes the dialog, and control returns to the code that opened it.
                button.PerformClick();
            };
            answerer.Start();
        }

        /// <summary>
        /// Depth-first with each control before its children, so name boxes and buttons nested in
        /// panels are found.
        /// </summary>
        static IEnumerable<Control> Descendants( Control parent )
        {
            foreach ( Control child in parent.Controls )
            {
                yield return child;
                foreach ( Control grandChild in Descendants( child ) )
                    yield return grandChild;
            }
        }

        void Click( ToolStripItem item )
        {
            item.PerformClick();
            Pump();
        }

        ToolStripItem Menu( string menu, string item )
        {
            // Items are found by their Name, not by the text they show.
            return ( (ToolStripMenuItem) form.MainMenuStrip.Items[menu] ).DropDownItems[item];
        }

        ToolStripItem Tool( string name )
        {
            return ( (ToolStrip) form.Controls["toolStrip1"] ).Items[name];
        }

        /// <summary>
        /// The check mark on the File menu's activate item, read as the window's own view of
        /// whether the open file is active.
        /// </summary>
        bool Active { get { return ( (ToolStripMenuItem) Menu( "fileToolStripMenuItem", "ActivateMenuItem" ) ).Checked; } }

        KeyRow Row( int index )
        {
            // Rows are the list view's items, which are KeyRow objects, in display order.
            return (KeyRow) ( (ListView) form.Controls["mk_ListView"] ).Items[index];
        }

        /// <summary>
        /// Each subitem's Tag holds that cell's editor. When it is a container rather than a T, its
        /// first child of type T is taken; column 6 holds both a text box and a combo box.
        /// </summary>
        static T Cell<T>( KeyRow row, int column ) where T : Control
        {
            Control cell = (Control) row.SubItems[column].Tag;
            return cell as T ?? cell.Controls.OfType<T>().First();
        }

        /// <summary>
        /// Presses a key (xdotool's name) in the key box of a row.
        /// </summary>
        void PressKey( KeyRow row, string key )
        {
            // The key box gets focus first so that the key xdotool sends to the window, after
            // moving the pointer inside it, reaches that row.
            Cell<TextBox>( row, 0 ).Focus();
            Pump();
            using ( Process xdotool = Process.Start( "xdotool", "mousemove --window " + form.Handle.ToInt64() + " 5 5 key " + key ) )
                xdotool.WaitForExit();
            Pump();
        }

        List<string> Rows()
        {
            // One pipe-joined string per row: key code, Alt, Ctrl, Shift, Windows, function index,
            // macro text, the mapped target only when the function is 1, and the sound. Alt+F10
            // mapped to Escape gives 121|True|False|False|False|1||Escape|.
            return ( (ListView) form.Controls["mk_ListView"] ).Items.Cast<KeyRow>().Select( r => string.Join( "|",
                (int) r.KeyCode, r.Alt, r.Ctrl, r.Shift, r.Windows, r.Function, r.Macro,
                r.Function == 1 ? r.MacroObject.ToString() : "", r.Sound ) ).ToList();
        }

        /// <summary>
        /// Expected rows of the copied sample file, in the form Rows() builds.
        /// </summary>
        static readonly string[] SampleRows = {
            "113|False|True|False|False|0|kiosk||Sounds\\click.wav",
            "121|True|False|False|False|1||Escape|",
            "34|False|False|False|False|5|||",
            "36|False|False|False|False|13|http://localhost/||",
            "115|False|False|True|False|14|Logout||Sounds\\click.wav",
            Blank };

        [Fact]
        public void StartLoadsTheHotKeyFileNamedInTheRegistry()
        {
            Start( hotKeys );

            Assert.Equal( SampleRows, Rows() );
            Assert.Equal( "Keyboard Remapper", form.Text );
            // The file named by HotKeyFile opens as the active one, so the activate item starts
            // checked.
            Assert.True( Active );
        }

        [Fact]
        public void RowsAreAddedAndEditedInTheirCellsAndSavedInTheKioskLayout()
        {
            Start( null );
            Assert.Equal( new[] { Blank }, Rows() );

            // A key pressed in the last, blank row sets its key, adds a new blank row and adds an
            // asterisk to the title.
            PressKey( Row( 0 ), "F7" );
            Assert.Equal( Keys.F7, Row( 0 ).KeyCode );
            Assert.Equal( 2, Rows().Count );
            Assert.EndsWith( "*", form.Text );
            Cell<CheckBox>( Row( 0 ), 1 ).Checked = true;
            Cell<CheckBox>( Row( 0 ), 2 ).Checked = true;
            // Function index 1 hides the macro text box in column 6, and the combo box there takes
            // the target key.
            Cell<ComboBox>( Row( 0 ), 5 ).SelectedIndex = 1;
            Assert.False( Cell<TextBox>( Row( 0 ), 6 ).Visible );
            Cell<ComboBox>( Row( 0 ), 6 ).SelectedItem = MappedKeys.Escape;
            Cell<TextBox>( Row( 0 ), 7 ).Text = "beep.wav";

            PressKey( Row( 1 ), "F8" );
            Cell<TextBox>( Row( 1 ), 6 ).Text = "hi";
            Cell<TextBox>( Row( 1 ), 7 ).Text = "beep.wav";
            PressKey( Row( 2 ), "Tab" );
            Cell<CheckBox>( Row( 2 ), 3 ).Checked = true;
            Cell<ComboBox>( Row( 2 ), 5 ).SelectedIndex = 5;
            PressKey( Row( 3 ), "F9" );
            Cell<ComboBox>( Row( 3 ), 5 ).SelectedIndex = 13;
            Cell<TextBox>( Row( 3 ), 6 ).Text = "http://localhost/x";
            PressKey( Row( 4 ), "F11" );
            Cell<ComboBox>( Row( 4 ), 5 ).SelectedIndex = 14;
            Cell<TextBox>( Row( 4 ), 6 ).Text = "Run";
            Cell<CheckBox>( Row( 4 ), 4 ).Checked = true;
            // An empty file is enough for the open dialog; the path is queued before column 8's
            // button opens the dialog.
            File.WriteAllText( Path.Combine( dir, "ding.wav" ), "" );
            Answer( Path.Combine( dir, "ding.wav" ) );
            Cell<Button>( Row( 4 ), 8 ).PerformClick();
            Assert.Equal( Path.Combine( dir, "ding.wav" ), Row( 4 ).Sound );
            PressKey( Row( 5 ), "F12" );
            // Column 9's button removes the new F12 row again, leaving the blank row last.
            Cell<Button>( Row( 5 ), 9 ).PerformClick();
            Pump();
            // Key codes are Keys values: F7 118, F8 119, Tab 9, F9 120, F11 122. The sound chosen
            // through the dialog is kept as its full path.
            Assert.Equal( new[] {
                "118|True|True|False|False|1||Escape|beep.wav",
                "119|False|False|False|False|0|hi||beep.wav",
                "9|False|False|True|False|5|||",
                "120|False|False|False|False|13|http://localhost/x||",
                "122|False|False|False|True|14|Run||" + dir + "/ding.wav",
                Blank }, Rows() );

            // Closing asks to save; cancelling the name asked for keeps the window open.
            Answer( "Yes", "Cancel" );
            form.Close();
            Pump();
            Assert.False( form.IsDisposed );

            string saved = Path.Combine( dir, "Edited.xml" );
            // The configuration has no file yet, so Save asks for a name. The empty queue
            // afterwards shows the path was used, and the title loses its asterisk.
            Answer( saved );
            Click( Tool( "SavetoolStripButton" ) );
            Assert.Empty( answers );
            Assert.Equal( "Keyboard Remapper", form.Text );

            // One sound, shared; the remap's target between the modifier presses and releases.
            var xml = new XmlDocument();
            xml.Load( saved );
            // beep.wav, used by two rows, is written once as sound 1 and referenced by id. The
            // Alt+Ctrl+F7 row presses 18 and 17, sends 27, then releases 17 and 18 in reverse
            // order. Functions 5, 13 and 14 are written as types 6, 16 and 17, and the text macro
            // becomes one key element per character.
            Assert.Equal( "<sound id=\"1\">beep.wav</sound><sound id=\"2\">" + dir + "/ding.wav</sound>" +
                "<hotkey vkey=\"118\" type=\"0\" sound=\"1\" alt=\"1\" control=\"1\" shift=\"0\" windows=\"0\">" +
                "<key vkey=\"18\" pressed=\"1\" /><key vkey=\"17\" pressed=\"1\" /><key vkey=\"27\" />" +
                "<key vkey=\"17\" pressed=\"0\" /><key vkey=\"18\" pressed=\"0\" /></hotkey>" +
                "<hotkey vkey=\"119\" type=\"0\" sound=\"1\" alt=\"0\" control=\"0\" shift=\"0\" windows=\"0\">" +
                "<key char=\"h\" /><key char=\"i\" /></hotkey>" +
                "<hotkey vkey=\"9\" type=\"6\" alt=\"0\" control=\"0\" shift=\"1\" windows=\"0\" />" +
                "<hotkey vkey=\"120\" type=\"16\" alt=\"0\" control=\"0\" shift=\"0\" windows=\"0\"><url>http://localhost/x</url></hotkey>" +
                "<hotkey vkey=\"122\" type=\"17\" sound=\"2\" alt=\"0\" control=\"0\" shift=\"0\" windows=\"1\"><name>Run</name></hotkey>",
                xml.DocumentElement.InnerXml );
        }

        [Fact]
        public void SavedAsFileOpensAgainTheSameAfterNew()
        {
            Start( hotKeys );
            string copy = Path.Combine( dir, "Copy.xml" );
            Answer( copy );
            // Save As writes the copy, and the later Save without a dialog shows it became the
            // open file.
            Click( Menu( "fileToolStripMenuItem", "saveFileAsToolStripMenuItem" ) );

            Click( Menu( "fileToolStripMenuItem", "newToolStripMenuItem" ) );
            Assert.Equal( new[] { Blank }, Rows() );

            Answer( copy );
            // Reopening the copy gives the sample's rows again, so every kind of row survives a
            // save and load.
            Click( Tool( "OpentoolStripButton" ) );
            Assert.Equal( SampleRows, Rows() );

            // Save writes the open file without asking.
            Cell<CheckBox>( Row( 2 ), 4 ).Checked = true;
            Click( Tool( "SavetoolStripButton" ) );
            Assert.Empty( answers );
            // Row 2 is the vkey 34 row; its Windows box in column 4 is written as windows="1".
            Assert.Contains( "<hotkey vkey=\"34\" type=\"6\" alt=\"0\" control=\"0\" shift=\"0\" windows=\"1\" />", File.ReadAllText( copy ) );
            Assert.Equal( "Keyboard Remapper", form.Text );
        }

        [Fact]
        public void OpeningAnInvalidFileReportsItAndKeepsTheOpenOne()
        {
            Start( hotKeys );
            string invalid = Path.Combine( dir, "Invalid.xml" );
            // The second hotkey element lacks the vkey attribute the first one carries.
            File.WriteAllText( invalid, "<hotkeys><hotkey vkey=\"120\" type=\"0\" /><hotkey type=\"0\" /></hotkeys>" );

            // Two answers in order: the path for the open dialog, then OK for the error message
            // box.
            Answer( invalid, "OK" );
            Click( Menu( "fileToolStripMenuItem", "openFileToolStripMenuItem" ) );

            Assert.Equal( new[] { Strings.GetString( "Invalid_File" ) }, messages );
            // The rows of the file opened before are kept.
            Assert.Equal( SampleRows, Rows() );
        }

        [Fact]
        public void ActivateAndDeactivateWriteAndDeleteTheRegistryValue()
        {
            Start( null );
            Answer( hotKeys );
            Click( Tool( "OpentoolStripButton" ) );
            // Start(null) removed HotKeyFile, so a file opened by hand is not the registered one
            // and opens inactive.
            Assert.False( Active );

            Click( Tool( "ActivatetoolStripButton" ) );
            Assert.True( Active );
            // Activating stores the open file's path as HotKeyFile.
            Assert.Equal( hotKeys, Registry.GetValue( GarmeVanKey, "HotKeyFile", null ) );

            Click( Tool( "DeactivatetoolStripButton" ) );
            Assert.False( Active );
            // Deactivating deletes the value rather than emptying it.
            Assert.Null( Registry.GetValue( GarmeVanKey, "HotKeyFile", null ) );

            // Opening the deactivated file again leaves it inactive.
            Answer( hotKeys );
            Click( Tool( "OpentoolStripButton" ) );
            Assert.False( Active );
            Assert.Null( Registry.GetValue( GarmeVanKey, "HotKeyFile", null ) );

            // An unsaved configuration is activated only after saving it.
            Click( Menu( "fileToolStripMenuItem", "newToolStripMenuItem" ) );
            Answer( "No" );
            // The queued No answers the message box whose text is Not_Saved.
            Click( Menu( "fileToolStripMenuItem", "ActivateMenuItem" ) );
            Assert.Equal( Strings.GetString( "Not_Saved" ), messages.Last() );
            Assert.False( Active );
            Assert.Null( Registry.GetValue( GarmeVanKey, "HotKeyFile", null ) );
        }

        [Fact]
        public void ExamplesFromTheMenuFillRows()
        {
            Start( null );
            // Each example fills the blank last row and adds a new one, so five clicks give five
            // rows in click order.
            foreach ( string example in new[] { "textMacroF5PrintsHelloWorldToolStripMenuItem", "mapAltF10ToESCToolStripMenuItem",
                "scrollShiftTABScrollsDownToolStripMenuItem", "browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem",
                "scriptingF5FiresMyHotkeyScriptToolStripMenuItem" } )
                Click( Menu( "examplesToolStripMenuItem", example ) );

            Assert.Equal( new[] {
                "116|False|False|False|False|0|Hello World||",
                "121|True|False|False|False|1||Escape|",
                "9|False|False|True|False|5|||",
                "114|False|False|False|False|13|http://www.garmevan.com/||",
                "115|False|False|False|False|14|MyHotKey||",
                Blank }, Rows() );
            Assert.EndsWith( "*", form.Text );
        }

        [Fact]
        public void ClosingWithUnsavedChangesAsksFirst()
        {
            Start( hotKeys );
            // Ticking Shift in column 3 of row 2 makes an unsaved change.
            Cell<CheckBox>( Row( 2 ), 3 ).Checked = true;

            Answer( "Cancel" );
            form.Close();
            Pump();
            Assert.False( form.IsDisposed );
            Assert.Equal( new[] { Strings.GetString( "Unsaved_Changes" ) }, messages );

            // Yes saves to the open file before closing. No activation question follows, since
            // this file is the registered one.
            Answer( "Yes" );
            form.Close();
            Pump();
            Assert.True( form.IsDisposed );
            Assert.Contains( "<hotkey vkey=\"34\" type=\"6\" alt=\"0\" control=\"0\" shift=\"1\" windows=\"0\" />", File.ReadAllText( hotKeys ) );
        }

        [Fact]
        public void ClosingOffersToActivateTheOpenFile()
        {
            Start( null );
            Answer( hotKeys );
            Click( Tool( "OpentoolStripButton" ) );

            // The opened file is not the registered one, so closing asks to activate it, and Yes
            // writes HotKeyFile.
            Answer( "Yes" );
            form.Close();
            Pump();
            Assert.Equal( new[] { Strings.GetString( "Current_Config_not_active" ) }, messages );
            Assert.Equal( hotKeys, Registry.GetValue( GarmeVanKey, "HotKeyFile", null ) );
        }

        [Fact]
        public void HelpAndAbout()
        {
            Start( null );
            // Mono 6.8 opens no URL through the desktop (its shell execute fails even where
            // xdg-open is installed), so the program says that the help did not start.
            Answer( "OK" );
            // toolStripButton1 starts the help; OK closes the message that says it did not start.
            Click( Tool( "toolStripButton1" ) );
            Assert.Equal( new[] { Strings.GetString( "GarmeVan_Help_not_started" ) }, messages );

            // Click returns with About still open, so it is not shown modally; it is found in
            // OpenForms and closed with its only button rather than through Answer.
            Click( Menu( "toolStripMenuItem1", "aboutToolStripMenuItem" ) );
            Form about = Application.OpenForms.OfType<About>().Single();
            Assert.Contains( "Keyboard Remapper", about.Controls.OfType<Label>().Single().Text );
            about.Controls.OfType<Button>().Single().PerformClick();
            Pump();
            Assert.Empty( Application.OpenForms.OfType<About>() );
        }
    }
}
