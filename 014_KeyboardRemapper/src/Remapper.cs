/*
 * This form edits a table of hotkeys, saves it to XML and loads it back, and registers one saved
 * file as the active configuration under a machine-wide registry value. Each row of the list view
 * is a KeyRow holding a key, four modifier flags, a function number, macro text or target key, and
 * a sound. SaveFile writes the rows as hotkey elements whose type attribute comes from
 * GetTypeFromFunction, and LoadXml reads them back through GetFunctionId. The form tracks three
 * pieces of state: CurrentFile is the file being edited, HotkeyFile is the registered file, and
 * HasChanged marks unsaved edits. The list is seeded with one empty row, and the loader and the
 * example items always write into whichever row is last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Xml;
using System.Text;
using System.Security.Principal;
using Keyboard_Remapper.Properties;
using System.Security;
using System.Security.Permissions;
using System.Resources;
using System.Drawing;

namespace Keyboard_Remapper
{
    /// <summary>
    /// The main window. The constructor must run before Load, because it chooses regKey and every
    /// registry path depends on it.
    /// </summary>
    public class Remapper : Form
	{
        /// <summary>
        /// Used only when this key already exists, which means the registry is being seen through
        /// the 32-bit view on a 64-bit system.
        /// </summary>
        public const string RegKeyNameX64 = @"SOFTWARE\Wow6432Node\DRALEVIO";
        public const string RegKeyNameX86 = @"SOFTWARE\DRALEVIO";

        /// <summary>
        /// Set once in the constructor to one of the two constants. Every later registry path is
        /// built by appending to it.
        /// </summary>
        private string regKey;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Disposes designer components only on an explicit dispose, then lets the base Form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the menus, toolbar and list view, and wires their handlers. Texts, sizes and
        /// positions come from the form's resources through ApplyResources. The Deactivate button
        /// starts checked, which matches the activate menu item starting unchecked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Remapper));
            this.Menu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.ActivateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.examplesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textMacroF5PrintsHelloWorldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapAltF10ToESCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scrollShiftTABScrollsDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptingF5FiresMyHotkeyScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.garmeVanHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.SavetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.OpentoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ActivatetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DeactivatetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.mk_ListView = new k_ContainerListView();
            this.KeyCol = new System.Windows.Forms.ColumnHeader();
            this.AltCol = new System.Windows.Forms.ColumnHeader();
            this.CtrlCol = new System.Windows.Forms.ColumnHeader();
            this.ShiftCol = new System.Windows.Forms.ColumnHeader();
            this.WindowsCol = new System.Windows.Forms.ColumnHeader();
            this.FunctionCol = new System.Windows.Forms.ColumnHeader();
            this.MacroCol = new System.Windows.Forms.ColumnHeader();
            this.SoundCol = new System.Windows.Forms.ColumnHeader();
            this.BrowserCol = new System.Windows.Forms.ColumnHeader();
            this.RemoveCol = new System.Windows.Forms.ColumnHeader();
            this.Menu.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Menu
            // 
            this.Menu.BackColor = System.Drawing.SystemColors.MenuBar;
            this.Menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.examplesToolStripMenuItem,
            this.toolStripMenuItem1});
            resources.ApplyResources(this.Menu, "Menu");
            this.Menu.Name = "Menu";
            this.Menu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.Menu_ItemClicked);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.Checked = true;
            this.fileToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openFileToolStripMenuItem,
            this.saveFileAsToolStripMenuItem,
            this.toolStripMenuItem2,
            this.ActivateMenuItem,
            this.toolStripMenuItem3,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            this.fileToolStripMenuItem.Click += new System.EventHandler(this.fileToolStripMenuItem_Click);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Click += new EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openFileToolStripMenuItem
            // 
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            resources.ApplyResources(this.openFileToolStripMenuItem, "openFileToolStripMenuItem");
            this.openFileToolStripMenuItem.Click += new EventHandler(this.openFileToolStripMenuItem_Click);
            // 
            // saveFileAsToolStripMenuItem
            // 
            this.saveFileAsToolStripMenuItem.Name = "saveFileAsToolStripMenuItem";
            resources.ApplyResources(this.saveFileAsToolStripMenuItem, "saveFileAsToolStripMenuItem");
            this.saveFileAsToolStripMenuItem.Click += new EventHandler(this.saveFileAsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // ActivateMenuItem
            // 
            this.ActivateMenuItem.CheckOnClick = true;
            this.ActivateMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ActivateMenuItem, "ActivateMenuItem");
            this.ActivateMenuItem.Name = "ActivateMenuItem";
            this.ActivateMenuItem.Click += new EventHandler(this.ActivateMenuItem_Click_1);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            resources.ApplyResources(this.quitToolStripMenuItem, "quitToolStripMenuItem");
            this.quitToolStripMenuItem.Click += new EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // examplesToolStripMenuItem
            // 
            this.examplesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.textMacroF5PrintsHelloWorldToolStripMenuItem,
            this.mapAltF10ToESCToolStripMenuItem,
            this.scrollShiftTABScrollsDownToolStripMenuItem,
            this.browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem,
            this.scriptingF5FiresMyHotkeyScriptToolStripMenuItem});
            this.examplesToolStripMenuItem.Name = "examplesToolStripMenuItem";
            resources.ApplyResources(this.examplesToolStripMenuItem, "examplesToolStripMenuItem");
            // 
            // textMacroF5PrintsHelloWorldToolStripMenuItem
            // 
            this.textMacroF5PrintsHelloWorldToolStripMenuItem.Name = "textMacroF5PrintsHelloWorldToolStripMenuItem";
            resources.ApplyResources(this.textMacroF5PrintsHelloWorldToolStripMenuItem, "textMacroF5PrintsHelloWorldToolStripMenuItem");
            this.textMacroF5PrintsHelloWorldToolStripMenuItem.Click += new EventHandler(this.textMacroF5PrintsHelloWorldToolStripMenuItem_Click);
            // 
            // mapAltF10ToESCToolStripMenuItem
            // 
            this.mapAltF10ToESCToolStripMenuItem.Name = "mapAltF10ToESCToolStripMenuItem";
            resources.ApplyResources(this.mapAltF10ToESCToolStripMenuItem, "mapAltF10ToESCToolStripMenuItem");
            this.mapAltF10ToESCToolStripMenuItem.Click += new EventHandler(this.mapAltF10ToESCToolStripMenuItem_Click);
            // 
            // scrollShiftTABScrollsDownToolStripMenuItem
            // 
            this.scrollShiftTABScrollsDownToolStripMenuItem.Name = "scrollShiftTABScrollsDownToolStripMenuItem";
            resources.ApplyResources(this.scrollShiftTABScrollsDownToolStripMenuItem, "scrollShiftTABScrollsDownToolStripMenuItem");
            this.scrollShiftTABScrollsDownToolStripMenuItem.Click += new EventHandler(this.scrollShiftTABScrollsDownToolStripMenuItem_Click);
            // 
            // browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem
            // 
            this.browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem.Name = "browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem";
            resources.ApplyResources(this.browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem, "browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem");
            this.browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem.Click += new EventHandler(this.browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem_Click);
            // 
            // scriptingF5FiresMyHotkeyScriptToolStripMenuItem
            // 
            this.scriptingF5FiresMyHotkeyScriptToolStripMenuItem.Name = "scriptingF5FiresMyHotkeyScriptToolStripMenuItem";
            resources.ApplyResources(this.scriptingF5FiresMyHotkeyScriptToolStripMenuItem, "scriptingF5FiresMyHotkeyScriptToolStripMenuItem");
            this.scriptingF5FiresMyHotkeyScriptToolStripMenuItem.Click += new EventHandler(this.scriptingF5FiresMyHotkeyScriptToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.garmeVanHelpToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // garmeVanHelpToolStripMenuItem
            // 
            this.garmeVanHelpToolStripMenuItem.Name = "garmeVanHelpToolStripMenuItem";
            resources.ApplyResources(this.garmeVanHelpToolStripMenuItem, "garmeVanHelpToolStripMenuItem");
            this.garmeVanHelpToolStripMenuItem.Click += new EventHandler(this.garmeVanHelpToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // BottomToolStripPanel
            // 
            resources.ApplyResources(this.BottomToolStripPanel, "BottomToolStripPanel");
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // TopToolStripPanel
            // 
            resources.ApplyResources(this.TopToolStripPanel, "TopToolStripPanel");
            this.TopToolStripPanel.Name = "TopToolStripPanel";
            this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // RightToolStripPanel
            // 
            resources.ApplyResources(this.RightToolStripPanel, "RightToolStripPanel");
            this.RightToolStripPanel.Name = "RightToolStripPanel";
            this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // LeftToolStripPanel
            // 
            resources.ApplyResources(this.LeftToolStripPanel, "LeftToolStripPanel");
            this.LeftToolStripPanel.Name = "LeftToolStripPanel";
            this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.MenuBar;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SavetoolStripButton,
            this.OpentoolStripButton,
            this.toolStripSeparator1,
            this.ActivatetoolStripButton,
            this.DeactivatetoolStripButton,
            this.toolStripSeparator2,
            this.toolStripButton1});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Paint += new PaintEventHandler(this.toolStrip1_Paint);
            // 
            // SavetoolStripButton
            // 
            this.SavetoolStripButton.Image = Keyboard_Remapper.Properties.Resources.save_file_ico;
            resources.ApplyResources(this.SavetoolStripButton, "SavetoolStripButton");
            this.SavetoolStripButton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
            this.SavetoolStripButton.Name = "SavetoolStripButton";
            this.SavetoolStripButton.Click += new EventHandler(this.SavetoolStripButton_Click_1);
            // 
            // OpentoolStripButton
            // 
            this.OpentoolStripButton.Image = Keyboard_Remapper.Properties.Resources.open_folder_ico;
            resources.ApplyResources(this.OpentoolStripButton, "OpentoolStripButton");
            this.OpentoolStripButton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
            this.OpentoolStripButton.Name = "OpentoolStripButton";
            this.OpentoolStripButton.Click += new EventHandler(this.OpentoolStripButton_Click_1);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // ActivatetoolStripButton
            // 
            this.ActivatetoolStripButton.Image = Keyboard_Remapper.Properties.Resources.activate_ico;
            resources.ApplyResources(this.ActivatetoolStripButton, "ActivatetoolStripButton");
            this.ActivatetoolStripButton.Margin = new System.Windows.Forms.Padding(1, 2, 7, 1);
            this.ActivatetoolStripButton.Name = "ActivatetoolStripButton";
            this.ActivatetoolStripButton.Click += new EventHandler(this.ActivatetoolStripButton_Click_1);
            // 
            // DeactivatetoolStripButton
            // 
            this.DeactivatetoolStripButton.Checked = true;
            this.DeactivatetoolStripButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DeactivatetoolStripButton.Image = Keyboard_Remapper.Properties.Resources.deactivate_ico;
            resources.ApplyResources(this.DeactivatetoolStripButton, "DeactivatetoolStripButton");
            this.DeactivatetoolStripButton.Margin = new System.Windows.Forms.Padding(1, 2, 7, 1);
            this.DeactivatetoolStripButton.Name = "DeactivatetoolStripButton";
            this.DeactivatetoolStripButton.Click += new EventHandler(this.DeactivatetoolStripButton_Click_1);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = Keyboard_Remapper.Properties.Resources.help_ico;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
            // 
            // mk_ListView
            // 
            this.mk_ListView.AutoArrange = false;
            this.mk_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.KeyCol,
            this.AltCol,
            this.CtrlCol,
            this.ShiftCol,
            this.WindowsCol,
            this.FunctionCol,
            this.MacroCol,
            this.SoundCol,
            this.BrowserCol,
            this.RemoveCol});
            resources.ApplyResources(this.mk_ListView, "mk_ListView");
            this.mk_ListView.Name = "mk_ListView";
            this.mk_ListView.RowHeight = 35;
            this.mk_ListView.UseCompatibleStateImageBehavior = false;
            this.mk_ListView.View = System.Windows.Forms.View.Details;
            this.mk_ListView.SelectedIndexChanged += new System.EventHandler(this.mk_ListView_SelectedIndexChanged);
            // 
            // KeyCol
            // 
            resources.ApplyResources(this.KeyCol, "KeyCol");
            // 
            // AltCol
            // 
            resources.ApplyResources(this.AltCol, "AltCol");
            // 
            // CtrlCol
            // 
            resources.ApplyResources(this.CtrlCol, "CtrlCol");
            // 
            // ShiftCol
            // 
            resources.ApplyResources(this.ShiftCol, "ShiftCol");
            // 
            // WindowsCol
            // 
            resources.ApplyResources(this.WindowsCol, "WindowsCol");
            // 
            // FunctionCol
            // 
            resources.ApplyResources(this.FunctionCol, "FunctionCol");
            // 
            // MacroCol
            // 
            resources.ApplyResources(this.MacroCol, "MacroCol");
            // 
            // SoundCol
            // 
            resources.ApplyResources(this.SoundCol, "SoundCol");
            // 
            // BrowserCol
            // 
            resources.ApplyResources(this.BrowserCol, "BrowserCol");
            // 
            // RemoveCol
            // 
            resources.ApplyResources(this.RemoveCol, "RemoveCol");
            // 
            // Remapper
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mk_ListView);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.Menu);
            this.MainMenuStrip = this.Menu;
            this.Name = "Remapper";
            this.Load += new System.EventHandler(this.Remapper_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Remapper_FormClosing);
            this.Menu.ResumeLayout(false);
            this.Menu.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion

        /// <summary>
        /// Designer-created controls. Only the Col headers are added to the list view. The Clm
        /// headers are declared but never created in InitializeComponent.
        /// </summary>
        private MenuStrip Menu;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openFileToolStripMenuItem;
        private ToolStripMenuItem saveFileAsToolStripMenuItem;
        private ToolStripMenuItem quitToolStripMenuItem;
        private ToolStripMenuItem examplesToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem garmeVanHelpToolStripMenuItem;
        private ToolStripMenuItem textMacroF5PrintsHelloWorldToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripSeparator toolStripMenuItem3;
        private ColumnHeader KeyClm;
        private ColumnHeader AltClm;
        private ColumnHeader CtrlClm;
        private ColumnHeader ShiftClm;
        private ColumnHeader WindowsClm;
        private ColumnHeader FunctionClm;
        private ColumnHeader MacroClm;
        private ColumnHeader SoundClm;
        private ColumnHeader BrowserClm;
        private ColumnHeader KeyCol;
        private ColumnHeader AltCol;
        private ColumnHeader CtrlCol;
        private ColumnHeader ShiftCol;
        private ColumnHeader WindowsCol;
        private ColumnHeader FunctionCol;
        private ColumnHeader MacroCol;
        private ColumnHeader SoundCol;
        private ColumnHeader BrowserCol;
        private ToolStripMenuItem mapAltF10ToESCToolStripMenuItem;
        private ToolStripMenuItem scrollShiftTABScrollsDownToolStripMenuItem;
        private ToolStripMenuItem browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem;
        private ToolStripMenuItem scriptingF5FiresMyHotkeyScriptToolStripMenuItem;
        private ToolStripPanel BottomToolStripPanel;
        private ToolStripPanel TopToolStripPanel;
        private ToolStripPanel RightToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripContentPanel ContentPanel;
        private ToolStrip toolStrip1;
        private ToolStripButton SavetoolStripButton;
        private ToolStripButton OpentoolStripButton;
        private ToolStripButton ActivatetoolStripButton;
        private ToolStripButton DeactivatetoolStripButton;
        private k_ContainerListView mk_ListView;
        private ToolStripMenuItem ActivateMenuItem;
        private ToolStripButton toolStripButton1;
        private ColumnHeader RemoveCol;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// Reads its state from the menu item's check mark. Setting it keeps the menu item and both
        /// toolbar buttons in step, and writes or clears the registry value.
        /// </summary>
        public bool Active
        {
            get { return ActivateMenuItem.Checked; }
            set
            {
                // A configuration can only be activated once it has a file. With no file yet, the
                // user must either save now or the activation is undone.
                if (value && string.IsNullOrEmpty(CurrentFile))
                {

                    if (DialogResult.No == MessageBox.Show(mk_ResourceManager.GetString("Not_Saved"),
                        mk_ResourceManager.GetString("Not_Saved_Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // Resetting through the setter is needed because a click on the
                        // CheckOnClick menu item has already ticked it before the handler runs.
                        Active = false;
                        return;
                    }
                    else
                    {
                        // SaveFile() returns false when the file dialog is cancelled. On success
                        // it sets CurrentFile, so the code below can register that path.
                        if (!SaveFile())
                        {
                            Active = false;
                            return;
                        }
                    }
                }
                // Deactivate is always the opposite of the other two controls, so exactly one
                // toolbar button shows as checked.
                ActivateMenuItem.Checked = value;
                ActivatetoolStripButton.Checked = value;
                DeactivatetoolStripButton.Checked = !value;
                
                if (value)
                {
                    // Goes through the HotkeyFile setter, which writes the path to the registry.
                    HotkeyFile = CurrentFile;
                }
                else
                {
                    // Deactivating a file that isn't the registered one changes only the check
                    // marks. The registry entry of another file is left alone.
                    if (HotkeyFile == CurrentFile)
                    {
                        try
                        {
                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey + @"\GarmeVan", true))
                            {
                                // DeleteValue throws when the value is absent, hence the lookup
                                // first. A missing GarmeVan key leaves key null, which throws here
                                // and shows Key_not_Found.
                                if (Array.FindIndex(key.GetValueNames(), delegate(string valueName) { return valueName == "HotKeyFile"; }) != -1)
                                    key.DeleteValue("HotKeyFile");
                                // The field is cleared directly, not through the setter, because
                                // the setter would write the value back to the registry.
                                ms_HotkeyFile = string.Empty;
                            }
                        }
                        catch
                        {
                            // Any failure to open the key or delete the value ends here. The check
                            // marks have already been cleared by then.
                            MessageBox.Show(mk_ResourceManager.GetString("Key_not_Found"), string.Empty,
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Set to true by any row's OnChange. Cleared after each load and each save.
        /// </summary>
        private bool mb_HasChanged;
        public bool HasChanged
        {
            get { return mb_HasChanged;
            }
            set {
                mb_HasChanged = value;
                // Keeps a single trailing asterisk in the title while there are unsaved changes.
                // For example, "Remapper" becomes "Remapper*" on true and goes back on false, and
                // repeating the same value leaves the title unchanged.
                if (Text.EndsWith("*") && !value)
                {
                    Text = Text.Remove(Text.Length - 1);
                }
                if (!Text.EndsWith("*") && value)
                {
                    Text += "*";
                }
            }
        }

        private string ms_InstallDir;

        public string InstallDir
        {
            get { return ms_InstallDir; }
        }

        /// <summary>
        /// Holds the path last read from or written to the registry value HotKeyFile. LoadXml
        /// compares it with CurrentFile to decide whether the loaded file is active.
        /// </summary>
        private string ms_HotkeyFile;
        public string HotkeyFile
        {
            get { return ms_HotkeyFile; }
            // Writes the registry first. The field is updated even if that write fails and the
            // error box is shown.
            set { 
                try {
					Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + regKey + @"\GarmeVan", "HotKeyFile", value);
                        
                } catch{
                    MessageBox.Show(mk_ResourceManager.GetString("Key_not_Found"), string.Empty, 
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                ms_HotkeyFile = value; }
        }


        /// <summary>
        /// Empty until a file is loaded or saved. An empty value means unsaved, and Active,
        /// CheckForSave and the Save button all test for that.
        /// </summary>
        private string ms_CurrentFile = string.Empty;

        public string CurrentFile
        {
            get { return ms_CurrentFile; }
            set { 
                ms_CurrentFile = value; 
            }
        }

        /// <summary>
        /// Looks up every message-box text and title by key from the Strings resources in this
        /// assembly.
        /// </summary>
        private ResourceManager mk_ResourceManager = new ResourceManager("Keyboard_Remapper.Strings", typeof(Remapper).Assembly);

        public Remapper()
        {
            this.InitializeComponent();

            // Opens the key read-only just to test whether it exists. A null result selects the
            // 32-bit path.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyNameX64))
            {
                if (key != null)
                {
                    regKey = RegKeyNameX64;
                    key.Close();
                }
                else
                {
                    regKey = RegKeyNameX86;
                }

            }
        }

        /// <summary>
        /// Appends an empty row that adds another empty row through OnFirstFill, so a row is always
        /// ready for new input. It also copies InstallDir into the row.
        /// </summary>
        private void AddNewKeyRow()
        {
            KeyRow lk_NewRow = new KeyRow();
            lk_NewRow.InstallDir = InstallDir;
            // The handler points back at this method, so filling a row grows the list by one.
            lk_NewRow.OnFirstFill += new FirstFill(AddNewKeyRow);
            lk_NewRow.OnChange += new EventHandler(lk_Row_OnChange);
            mk_ListView.Items.Add(lk_NewRow);
        }

        /// <summary>
        /// Any edit in any row marks the whole configuration as unsaved.
        /// </summary>
        void lk_Row_OnChange(object sender, EventArgs e)
        {
            HasChanged = true;
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Order matters here. The empty row must exist before LoadXml, because LoadXml fills the
        /// last row. Registry.GetValue returns null for a missing key, and Convert.ToString turns
        /// that into an empty string, so nothing is loaded in that case.
        /// </summary>
        private void Remapper_Load(object sender, EventArgs e)
        {
            ValidateSecurityPermissions();
            ms_InstallDir = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + regKey + @"\GarmeVan", "InstallDir", string.Empty));
            ms_HotkeyFile = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + regKey + @"\GarmeVan", "HotKeyFile", string.Empty));
            AddNewKeyRow();
            if (!string.IsNullOrEmpty(ms_HotkeyFile))
                LoadXml(ms_HotkeyFile);
        }

        /// <summary>
        /// Runs two separate permission demands, one for full registry access under regKey and one
        /// for unrestricted file access. Each failed demand shows its own message and asks the form
        /// to close.
        /// </summary>
        private void ValidateSecurityPermissions()
        {
            try
            {
                PermissionSet permSet = new PermissionSet(PermissionState.None);

                permSet.AddPermission(new RegistryPermission(RegistryPermissionAccess.AllAccess, @"HKEY_LOCAL_MACHINE\" + regKey));

                // Demand that everything in permSet be granted, or a SecurityException be thrown
                permSet.Demand();
            }
            catch (SecurityException)
            {
                MessageBox.Show(mk_ResourceManager.GetString("No_Reg_Permissions"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Close();
            }

            try
            {
                PermissionSet permSet = new PermissionSet(PermissionState.None);

                permSet.AddPermission(new FileIOPermission(PermissionState.Unrestricted));

                // Demand that everything in permSet be granted, or a SecurityException be thrown
                permSet.Demand();
            }
            catch (SecurityException)
            {
                MessageBox.Show(mk_ResourceManager.GetString("No_File_Access"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Close();
            }


        }

        /// <summary>
        /// A true result from the check cancels the close, for example when the user picks Cancel
        /// on the unsaved-changes prompt.
        /// </summary>
        private void Remapper_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = CheckForSaveAndActivate();
        }

        /// <summary>
        /// Returns true only when the user cancels the unsaved-changes prompt or its save. Otherwise,
        /// if a saved file is open but not active, offers to activate it before the form closes.
        /// </summary>
        private bool CheckForSaveAndActivate()
        {
            if (CheckForSave())
                return true;

            if (!Active && !string.IsNullOrEmpty(CurrentFile))
            {

                DialogResult lk_Result = MessageBox.Show(mk_ResourceManager.GetString("Current_Config_not_active"), 
                    mk_ResourceManager.GetString("Inactive_Configuration"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (lk_Result == DialogResult.Yes)
                    Active = true;
            }
            return false;

        }

        
        /// <summary>
        /// Returns true for Cancel, and for Yes when the name asked for is cancelled. No discards
        /// the changes; Yes saves to CurrentFile, or asks for a name when there is none.
        /// </summary>
        private bool CheckForSave()
        {
            if (HasChanged)
            {
                DialogResult lk_Result = MessageBox.Show(mk_ResourceManager.GetString("Unsaved_Changes"), 
                    mk_ResourceManager.GetString("Unsaved_Changes_Title"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (lk_Result == DialogResult.Cancel)
                    return true;
                if (lk_Result == DialogResult.Yes)
                {
                    if (string.IsNullOrEmpty(CurrentFile))
                        return !SaveFile();
                    else
                        SaveFile(false, CurrentFile);
                }
                
            }
            return false;
        }


        /// <summary>
        /// Reads the file as text, then parses it. Every parse or lookup error, such as a missing
        /// attribute, a non-numeric vkey or a duplicate sound id, falls into the single catch
        /// below.
        /// </summary>
        private void  LoadXml(string as_File){
            XmlDocument lk_Doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while it loads.
            lk_Doc.XmlResolver = null;
            try
            {
                using (StreamReader lk_Reader = new StreamReader(as_File))
                    lk_Doc.LoadXml(lk_Reader.ReadToEnd());
                // Maps each sound id to its file path. A duplicate id makes Add throw, which
                // rejects the whole file.
                Dictionary<string, string> lk_Sounds = new Dictionary<string, string>();

                XmlNodeList lk_SoundNodes = lk_Doc.SelectNodes("//sound");
                foreach (XmlNode lk_SoundNode in lk_SoundNodes)
                {
                    lk_Sounds.Add(lk_SoundNode.Attributes["id"].Value, lk_SoundNode.InnerText);
                }

                XmlNodeList lk_Nodes = lk_Doc.SelectNodes("//hotkey");
                foreach (XmlNode lk_Node in lk_Nodes)
                {
                    // Each hotkey fills whatever row is last at that moment. Hotkeys land in
                    // separate rows only if filling a row appends a fresh one through OnFirstFill.
                    KeyRow lk_NewRow = mk_ListView.Items[mk_ListView.Items.Count-1] as KeyRow;
                    if (lk_NewRow != null)
                    {
                        lk_NewRow.KeyCode = (Keys)int.Parse(lk_Node.Attributes["vkey"].Value);
                        lk_NewRow.Alt = boolParse(lk_Node.Attributes["alt"]);
                        lk_NewRow.Ctrl = boolParse(lk_Node.Attributes["control"]);
                        lk_NewRow.Shift = boolParse(lk_Node.Attributes["shift"]);
                        lk_NewRow.Windows = boolParse(lk_Node.Attributes["windows"]);
                        // A sound id with no matching sound element is ignored, and the row keeps
                        // no sound.
                        if (lk_Node.Attributes["sound"] != null && lk_Sounds.ContainsKey(lk_Node.Attributes["sound"].Value))
                        {
                            lk_NewRow.Sound = lk_Sounds[lk_Node.Attributes["sound"].Value];
                        }
                        lk_NewRow.Function = GetFunctionId(lk_Node);
                        if (lk_NewRow.Function == 14)
                        {
                            XmlNode lk_MacroName = lk_Node.SelectSingleNode("name");
                            if (lk_MacroName != null)
                                lk_NewRow.Macro = lk_MacroName.InnerText;
                        }
                        if (lk_NewRow.Function == 13)
                        {
                            XmlNode lk_Url = lk_Node.SelectSingleNode("url");
                            if (lk_Url != null)
                                lk_NewRow.Macro = lk_Url.InnerText;
                        }
                        if (lk_NewRow.Function == 1)
                        {
                            // For a key remap the target sits in the middle child, between the
                            // mirrored modifier presses and releases that SaveFile writes. With
                            // Alt and Ctrl set, the children are 18, 17, target, 17, 18, so index
                            // 5/2 = 2 is the target.
                            XmlNode lk_TargetKey = lk_Node.ChildNodes[lk_Node.ChildNodes.Count / 2];
                            if (lk_TargetKey.Attributes["vkey"] != null)
                                lk_NewRow.MacroObject = (MappedKeys)int.Parse(lk_TargetKey.Attributes["vkey"].Value);
                        }
                        // Text macros rebuild their text from the char attributes in order. The
                        // modifier key children carry only vkey and are skipped.
                        if (lk_NewRow.Function == 0)
                        {
                            StringBuilder lk_MacroText = new StringBuilder();
                            foreach (XmlNode lk_KeyNode in lk_Node.ChildNodes)
                            {
                                if (lk_KeyNode.Attributes["char"] != null)
                                    lk_MacroText.Append((lk_KeyNode.Attributes["char"].Value));
                            }
                            lk_NewRow.Macro = lk_MacroText.ToString();
                        }

                    }
                }
                // CurrentFile must be set before Active, because the Active setter prompts for a
                // save when CurrentFile is empty.
                CurrentFile = as_File;
                // If the loaded file is the registered one, it is re-activated, and the setter
                // writes the same path back. Otherwise it is deactivated without touching the
                // registry, since the paths differ.
                Active = HotkeyFile == CurrentFile;
                // Comes last because filling the rows above raises OnChange and sets HasChanged to
                // true.
                HasChanged = false;


            }
            catch (System.Exception)
            {
                // On a bad or unreadable file the rows filled from it are cleared and CurrentFile
                // is loaded again. The recursion stops after one step because the second call
                // passes CurrentFile itself.
                MessageBox.Show(mk_ResourceManager.GetString("Invalid_File"),"", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // This point can only be reached with as_File equal to CurrentFile when the
                // current file itself failed, or when both are empty, where the StreamReader
                // rejects the empty path.
                if (as_File != CurrentFile)
                {
                    RemoveAllKeyRows();
                    LoadXml(CurrentFile);
                }

            }

        }

        /// <summary>
        /// Inverts GetTypeFromFunction. Worked examples: type 6 gives function 5, type 14 gives 12,
        /// and types 16 and 17 give 13 and 14. Raw types 0 to 2 are returned unchanged, except for
        /// the type 0 remap case.
        /// </summary>
        private int GetFunctionId(XmlNode ak_Node)
        {
            int li_Type = int.Parse(ak_Node.Attributes["type"].Value);
            if (li_Type > 15)
                return li_Type - 3;
            else if (li_Type > 7)
                return li_Type - 2;
            else if (li_Type > 2)
                return li_Type - 1;
            else if (ak_Node.HasChildNodes && ak_Node.ChildNodes[ak_Node.ChildNodes.Count / 2].Attributes["vkey"] != null)
            {
                // Type 0 is shared by text macros and key remaps, so the middle child decides, the
                // one that holds a remap's target between the modifier presses and releases. A
                // vkey outside 16 to 18 and other than 91 (Shift, Ctrl, Alt, left Windows) marks a
                // remap, function 1. A middle child with only a char attribute, or with a modifier
                // vkey, keeps the raw type.
                int li_Vkey = int.Parse(ak_Node.ChildNodes[ak_Node.ChildNodes.Count / 2].Attributes["vkey"].Value);
                if (li_Vkey < 16 || (li_Vkey > 18 && li_Vkey != 91))
                    return 1;
            }
            return li_Type;
        }

        /// <summary>
        /// A missing attribute counts as false.
        /// </summary>
        private bool boolParse(XmlAttribute ak_Attribute)
        {
            return boolParse(ak_Attribute == null? string.Empty:ak_Attribute.Value);
        }

        /// <summary>
        /// Only the exact string "1" is true, so values like "true" or "01" read as false.
        /// </summary>
        private bool boolParse(string as_String)
        {
            if (as_String == "1")
                return true;
            else
                return false;
        }

        private void garmeVanHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Opens a help page served on the local machine in the default browser. If starting it
        /// throws, an error box is shown instead.
        /// </summary>
        private void ShowHelp()
        {
            try{
                System.Diagnostics.Process.Start("http://localhost:8889/Help/en-US/default.htm?mapping_hardware_keyboard.htm");
                }catch{
                MessageBox.Show(mk_ResourceManager.GetString("GarmeVan_Help_not_started"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Runs only if the user did not cancel the save prompt.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!CheckForSave())
            {
                // CurrentFile is cleared before Active is set to false. Because of that, the
                // deactivate branch compares HotkeyFile with an empty string, and a registered
                // file stays registered.
                RemoveAllKeyRows();
                CurrentFile = string.Empty;
                Active = false;
            }
        }

        /// <summary>
        /// Always leaves exactly one empty row, which is the state LoadXml and the examples expect.
        /// </summary>
        private void RemoveAllKeyRows()
        {
            mk_ListView.ClearItems();
            AddNewKeyRow();
        }

        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFile();
        }


        /// <summary>
        /// The rows are cleared only after a file is picked. If that file then fails to load, the
        /// catch in LoadXml reloads CurrentFile from disk.
        /// </summary>
        private void OpenFile()
        {
            if (!CheckForSave())
            {
                OpenFileDialog lk_Dialog = new OpenFileDialog();
                lk_Dialog.DefaultExt = ".xml";
                lk_Dialog.Filter = "XML Files | *.xml";

                // Starts browsing in the installation folder read from the registry at load time.
                lk_Dialog.InitialDirectory = InstallDir;
                if (lk_Dialog.ShowDialog() == DialogResult.OK)
                {

                    RemoveAllKeyRows();
                    LoadXml(lk_Dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Always shows the Save As dialog. It returns false only if that dialog is cancelled.
        /// </summary>
        private bool SaveFile()
        {
            return SaveFile(true, "");
        }

        /// <summary>
        /// Writes all the sound elements first, then one hotkey element per row with a key set. It
        /// then updates CurrentFile, re-registers the file if the configuration is active, and
        /// clears HasChanged.
        /// </summary>
        private bool SaveFile(bool ab_AskForFilename, string as_Filename)
        {
            if (ab_AskForFilename)
            {
                SaveFileDialog lk_Dialog = new SaveFileDialog();
                lk_Dialog.DefaultExt = ".xml";
                lk_Dialog.Filter = "XML Files | *.xml";

                // The dialog starts from the full current path. The file-name box is pre-filled
                // only when a backslash appears after the first character, so an empty CurrentFile
                // leaves it blank.
                lk_Dialog.InitialDirectory = CurrentFile;
                // For example, C:\maps\work.xml pre-fills work.xml.
                if (CurrentFile.LastIndexOf('\\') > 0)
                    lk_Dialog.FileName = CurrentFile.Substring(CurrentFile.LastIndexOf('\\') + 1);
                if (lk_Dialog.ShowDialog() != DialogResult.OK)
                    return false;

                as_Filename = lk_Dialog.FileName;
            }
            // Maps each sound path to the numeric id that hotkeys reference.
            Dictionary<string, int> lk_Sounds = new Dictionary<string, int>();

            XmlDocument lk_Doc = new XmlDocument();
            XmlNode lk_RootNode = lk_Doc.CreateNode(XmlNodeType.Element, "hotkeys", "");
            lk_Doc.AppendChild(lk_RootNode);

            foreach(ListViewItem lk_Item in mk_ListView.Items)
            {
                KeyRow lk_Row = (KeyRow)lk_Item;
                if (lk_Row != null && 
                    !string.IsNullOrEmpty(lk_Row.Sound) && 
                    !lk_Sounds.ContainsKey(lk_Row.Sound))
                {
                    // Ids start at 1 and follow the order in which each path is first seen. Rows
                    // using a.wav, b.wav and a.wav get ids 1, 2 and 1.
                    lk_Sounds.Add(lk_Row.Sound, lk_Sounds.Count+1);
                    XmlNode lk_SoundNode = lk_Doc.CreateNode(XmlNodeType.Element, "sound", "");
                    lk_SoundNode.InnerText = lk_Row.Sound;
                    lk_SoundNode.Attributes.Append(lk_Doc.CreateAttribute("id"));
                    lk_SoundNode.Attributes["id"].Value = lk_Sounds.Count.ToString();
                    lk_RootNode.AppendChild(lk_SoundNode);

                }
            }

            // Rows whose KeyCode is 0 are skipped, such as the trailing empty row.
            foreach (ListViewItem lk_Item in mk_ListView.Items)
            {
                KeyRow lk_Row = lk_Item as KeyRow;
                
                if (lk_Row != null)
                {
                    if (lk_Row != null)
                    {
                        XmlNode lk_Node = lk_Doc.CreateNode(XmlNodeType.Element, "hotkey", "");
                        if (lk_Row.KeyCode != 0)
                        {
                            lk_Node.Attributes.Append(lk_Doc.CreateAttribute("vkey"));
                            lk_Node.Attributes["vkey"].Value = ((int)lk_Row.KeyCode).ToString();

                            lk_Node.Attributes.Append(lk_Doc.CreateAttribute("type"));
                            // Worked examples: functions 0 and 1 both become type 0, function 5
                            // becomes 6, and function 13 becomes 16.
                            lk_Node.Attributes["type"].Value = GetTypeFromFunction(lk_Row.Function).ToString();
                            // The modifiers are pressed in the order Alt, Ctrl, Shift, Windows,
                            // then each character is written as its own key element.
                            if (lk_Row.Function == 0)
                            {
                                if (lk_Row.Alt)
                                    AppendKeyNode(lk_Doc, lk_Node, 18, "1");
                                if (lk_Row.Ctrl)
                                    AppendKeyNode(lk_Doc, lk_Node, 17, "1");
                                if (lk_Row.Shift)
                                    AppendKeyNode(lk_Doc, lk_Node, 16, "1");
                                if (lk_Row.Windows)
                                    AppendKeyNode(lk_Doc, lk_Node, 91, "1");
                                char[] lk_TextMacros = lk_Row.Macro.ToCharArray();
                                foreach (char lc_Macro in lk_TextMacros)
                                {
                                    XmlNode lk_KeyNode = lk_Doc.CreateNode(XmlNodeType.Element, "key", "");
                                    lk_KeyNode.Attributes.Append(lk_Doc.CreateAttribute("char"));
                                    lk_KeyNode.Attributes["char"].Value = lc_Macro.ToString();
                                    lk_Node.AppendChild(lk_KeyNode);
                                }
                                // Releases run in reverse order, so the children mirror around the
                                // middle. GetFunctionId relies on this to find a remap target.
                                if (lk_Row.Windows)
                                    AppendKeyNode(lk_Doc, lk_Node, 91, "0");
                                if (lk_Row.Shift)
                                    AppendKeyNode(lk_Doc, lk_Node, 16, "0");
                                if (lk_Row.Ctrl)
                                    AppendKeyNode(lk_Doc, lk_Node, 17, "0");
                                if (lk_Row.Alt)
                                    AppendKeyNode(lk_Doc, lk_Node, 18, "0");
                            }
                            if (lk_Row.Function == 1)
                            {
                                if (lk_Row.Alt)
                                    AppendKeyNode(lk_Doc, lk_Node, 18, "1");
                                if (lk_Row.Ctrl)
                                    AppendKeyNode(lk_Doc, lk_Node, 17, "1");
                                if (lk_Row.Shift)
                                    AppendKeyNode(lk_Doc, lk_Node, 16, "1");
                                if (lk_Row.Windows)
                                    AppendKeyNode(lk_Doc, lk_Node, 91, "1");
                                // The target key is written without a pressed attribute. This
                                // keeps the single middle child that LoadXml reads as a remap.
                                AppendKeyNode(lk_Doc, lk_Node, (int)lk_Row.MacroObject, "none");
                                if (lk_Row.Windows)
                                    AppendKeyNode(lk_Doc, lk_Node, 91, "0");
                                if (lk_Row.Shift)
                                    AppendKeyNode(lk_Doc, lk_Node, 16, "0");
                                if (lk_Row.Ctrl)
                                    AppendKeyNode(lk_Doc, lk_Node, 17, "0");
                                if (lk_Row.Alt)
                                    AppendKeyNode(lk_Doc, lk_Node, 18, "0");
                                
                            }
                            if (lk_Row.Function == 13)
                            {
                                XmlNode lk_Url = lk_Doc.CreateNode(XmlNodeType.Element, "url", "");
                                lk_Url.InnerText = lk_Row.Macro;
                                lk_Node.AppendChild(lk_Url);
                            }
                            if (lk_Row.Function == 14)
                            {
                                XmlNode lk_Url = lk_Doc.CreateNode(XmlNodeType.Element, "name", "");
                                lk_Url.InnerText = lk_Row.Macro;
                                lk_Node.AppendChild(lk_Url);
                            }
                            // Rows without a sound match no dictionary key and get no sound
                            // attribute.
                            if (lk_Sounds.ContainsKey(lk_Row.Sound))
                            {
                                lk_Node.Attributes.Append(lk_Doc.CreateAttribute("sound"));
                                lk_Node.Attributes["sound"].Value = lk_Sounds[lk_Row.Sound].ToString();
                            }
                            lk_Node.Attributes.Append(lk_Doc.CreateAttribute("alt"));
                            lk_Node.Attributes["alt"].Value = (lk_Row.Alt? "1":"0");
                            lk_Node.Attributes.Append(lk_Doc.CreateAttribute("control"));
                            lk_Node.Attributes["control"].Value = (lk_Row.Ctrl ? "1" : "0");
                            lk_Node.Attributes.Append(lk_Doc.CreateAttribute("shift"));
                            lk_Node.Attributes["shift"].Value = (lk_Row.Shift ? "1" : "0");
                            lk_Node.Attributes.Append(lk_Doc.CreateAttribute("windows"));
                            lk_Node.Attributes["windows"].Value = (lk_Row.Windows? "1":"0");


                            lk_RootNode.AppendChild(lk_Node);
                        }
                    }
                }
            }
            // Save overwrites any existing file at that path.
            lk_Doc.Save(as_Filename);
            CurrentFile = as_Filename;
            // A save under a new name while active moves the registry entry to the new path.
            if (Active)
                HotkeyFile = CurrentFile;
            HasChanged = false;
            return true;
        }

        /// <summary>
        /// Appends a key child with the given virtual-key code. The pressed attribute holds "1" for
        /// a press and "0" for a release, and is left out for "none" in any letter case.
        /// </summary>
        private void AppendKeyNode(XmlDocument ak_Doc, XmlNode ak_HotKeyNode, int ai_Key, string as_Pressed)
        {
            XmlNode lk_Key = ak_Doc.CreateNode(XmlNodeType.Element, "key", "");
            lk_Key.Attributes.Append(ak_Doc.CreateAttribute("vkey"));
            lk_Key.Attributes["vkey"].Value = ai_Key.ToString();
            if (as_Pressed.ToLower() != "none")
            {
                lk_Key.Attributes.Append(ak_Doc.CreateAttribute("pressed"));
                lk_Key.Attributes["pressed"].Value = as_Pressed;
            }
            ak_HotKeyNode.AppendChild(lk_Key);
        }

        private void saveFileAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// Maps function numbers onto file types while skipping types 1, 2, 7 and 15. Function 1
        /// shares type 0 with function 0, and the two are told apart by the child keys.
        /// </summary>
        private int GetTypeFromFunction(int ai_Function)
        {
            if (ai_Function < 2)
                return 0;
            if (ai_Function < 6)
                return ai_Function+1;
            if (ai_Function < 13)
                return ai_Function+2;
            return ai_Function+3;
        }


       


        private void textMacroF5PrintsHelloWorldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            // Function 0 is a text macro, so this row types the given text when F5 is pressed.
            AddExample(Keys.F5, false, false, false, false, 0, "Hello World", string.Empty);
        }

        /// <summary>
        /// Writes into the last row, which is normally the empty one. Filling it may append a new
        /// empty row through OnFirstFill.
        /// </summary>
        private void AddExample(Keys ak_Keys, bool ab_Alt, bool ab_Ctrl, bool ab_Shift, bool ab_Windows, int ai_Function, string as_Macro, string as_Sound)
        {
            KeyRow lk_LastRow = mk_ListView.Items[mk_ListView.Items.Count - 1] as KeyRow;
            if (lk_LastRow != null)
            {
                lk_LastRow.KeyCode = ak_Keys;
                lk_LastRow.Alt = ab_Alt;
                lk_LastRow.Ctrl = ab_Ctrl;
                lk_LastRow.Shift = ab_Shift;
                lk_LastRow.Windows = ab_Windows;
                lk_LastRow.Function = ai_Function;
                lk_LastRow.Macro = as_Macro;
                lk_LastRow.Sound = as_Sound;
            }
        }

        /// <summary>
        /// Used for key remaps, where the macro text is empty and the target key goes into
        /// MacroObject.
        /// </summary>
        private void AddExample(Keys ak_Keys, bool ab_Alt, bool ab_Ctrl, bool ab_Shift, bool ab_Windows, int ai_Function, Keys ak_MapKey, string as_Sound)
        {
            AddExample(ak_Keys, ab_Alt, ab_Ctrl, ab_Shift, ab_Windows, ai_Function, string.Empty, as_Sound);
            // Count - 2 picks the row before the last. That is the row the first call filled only
            // if filling it appended a new row.
            KeyRow lk_LastRow = mk_ListView.Items[mk_ListView.Items.Count - 2] as KeyRow;
            if (lk_LastRow != null)
            {
                lk_LastRow.MacroObject = (MappedKeys)ak_MapKey;
            }
        }

        private void mapAltF10ToESCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Function 1 is a key remap. Alt with F10 gets mapped to Escape.
            AddExample(Keys.F10, true, false, false, false, 1, Keys.Escape, string.Empty);
        }

        private void scrollShiftTABScrollsDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Function 5 is stored as type 6, and it has no macro text or sound.
            AddExample(Keys.Tab, false, false, true, false, 5, string.Empty, string.Empty);
        }

        private void browserF3NavigatesToHttpwwwgarmevancomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Function 13 stores the URL in a url child element.
            AddExample(Keys.F3, false, false, false, false, 13, "http://www.garmevan.com/", string.Empty);
        }

        private void scriptingF5FiresMyHotkeyScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Function 14 stores the given name in a name child element.
            AddExample(Keys.F4, false, false, false, false, 14, "MyHotKey", string.Empty);
        }

        private void Menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// The check means a click on the button that is already checked does nothing. No prompts
        /// or registry writes happen.
        /// </summary>
        private void ActivatetoolStripButton_Click_1(object sender, EventArgs e)
        {
            if (!Active)
                Active = true;
        }

        /// <summary>
        /// Deactivating runs only when the configuration is active. Otherwise the registry is left
        /// as it is.
        /// </summary>
        private void DeactivatetoolStripButton_Click_1(object sender, EventArgs e)
        {
            if (Active)
                Active = false;
        }

        /// <summary>
        /// Saves in place when a file exists, and otherwise asks for a name.
        /// </summary>
        private void SavetoolStripButton_Click_1(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(CurrentFile))
                SaveFile();
            else
                SaveFile(false,CurrentFile);
        }

        private void OpentoolStripButton_Click_1(object sender, EventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Shows the About form without blocking this window.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About newAbout = new About();
            newAbout.Visible = true;
        }

        /// <summary>
        /// CheckOnClick has already flipped the check mark, so this passes the new state to the
        /// setter. The setter may undo it if no file gets saved.
        /// </summary>
        private void ActivateMenuItem_Click_1(object sender, EventArgs e)
        {
            Active = ActivateMenuItem.Checked;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ShowHelp();

        }

        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void mk_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Draws a light grey line along the top edge of the toolbar.
        /// </summary>
        private void toolStrip1_Paint(object sender, PaintEventArgs e)
        {
            // The rectangle starts one pixel above the toolbar and is two pixels tall, so only its
            // lower edge, at y = 0, falls inside the visible area.
            Rectangle rect = new Rectangle(new Point(0, -1), new Size(this.toolStrip1.Width, 2));
            ControlPaint.DrawBorder(e.Graphics, rect,Color.FromArgb(200,200,200), ButtonBorderStyle.Solid);
        }

    }
}
