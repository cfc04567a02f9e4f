/*
 * Edits the settings of one ccTalk coin selector or bill validator: port, address, PIN, escrow,
 * and the value, description and enabled state of its 16 channels. The constructor loads currency
 * descriptions and predefined channel sets from an XML file. It creates the device object for the
 * configured category and copies the saved settings into a 16-entry working array, which all
 * per-channel controls are indexed against. Choosing a preset copies that preset's channels into
 * the array, and the Test button opens the device, reads its identity and channel values, and
 * refills the array. UpdateCurrencyTable and UpdateCtrlStatus push the array into the controls,
 * while the handlers check the inherited mb_SuspendEvents flag so these programmatic changes are
 * not taken as user edits. OK writes the array and the device parameters back to the device config
 * and hands it to the main dialog.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using whCcTalkCommunication;
#endregion

namespace cct900
{
    /// <summary>
    /// Summary description for k_ValidationDeviceForm.
    /// </summary>
    public class k_ValidationDeviceForm : k_DeviceForm
    {
        #region Controls
        /// <summary>
        /// UpdateCtrlStatus clears and disables this box unless at least one channel is checked and
        /// the port, address and product code are all set, so it can only be ticked for a usable
        /// configuration.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox_Activate;
        private System.Windows.Forms.Label label_Comport;
        private System.Windows.Forms.ComboBox comboBox_ComPort;
        private System.Windows.Forms.Label label_Address;
        private System.Windows.Forms.TextBox textBox_Address;
        private System.Windows.Forms.Button button_Test;
        private System.Windows.Forms.Label label_Pin;
        private System.Windows.Forms.TextBox textBox_PinCode;
        private System.Windows.Forms.CheckBox checkBox_Escrow;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label_DeviseInfo;
        private System.Windows.Forms.Label label_Manufacturer;
        private System.Windows.Forms.TextBox textBox_Manufacturer;
        private System.Windows.Forms.Label label_SerialNo;
        private System.Windows.Forms.TextBox textBox_SerialNo;
        private System.Windows.Forms.Label label_ProdCode;
        private System.Windows.Forms.TextBox textBox_ProdCode;
        private System.Windows.Forms.Label label_Version;
        private System.Windows.Forms.TextBox textBox_Version;

        private System.Windows.Forms.Label label_Config;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label_Predefined;
        private System.Windows.Forms.ComboBox comboBox_Predefined;
        private System.Windows.Forms.Label label_Channel;
        private System.Windows.Forms.Label label_Desc;
        private System.Windows.Forms.Label label_Value;
        private System.Windows.Forms.CheckBox checkBox_Chnl1;
        private System.Windows.Forms.TextBox textBox_Desc1;
        private System.Windows.Forms.TextBox textBox_Val1;
        private System.Windows.Forms.Label label_Symb1;

        private System.Windows.Forms.Label label_Value2;
        private System.Windows.Forms.Label label_Desc2;
        private System.Windows.Forms.Label label_Channel2;
        private System.Windows.Forms.Label label_Symb2;
        private System.Windows.Forms.TextBox textBox_Val2;
        private System.Windows.Forms.TextBox textBox_Desc2;
        private System.Windows.Forms.CheckBox checkBox_Chnl2;
        private System.Windows.Forms.Label label_Symb3;
        private System.Windows.Forms.TextBox textBox_Val3;
        private System.Windows.Forms.TextBox textBox_Desc3;
        private System.Windows.Forms.CheckBox checkBox_Chnl3;
        private System.Windows.Forms.Label label_Symb4;
        private System.Windows.Forms.TextBox textBox_Val4;
        private System.Windows.Forms.TextBox textBox_Desc4;
        private System.Windows.Forms.CheckBox checkBox_Chnl4;
        private System.Windows.Forms.Label label_Symb5;
        private System.Windows.Forms.TextBox textBox_Val5;
        private System.Windows.Forms.TextBox textBox_Desc5;
        private System.Windows.Forms.CheckBox checkBox_Chnl5;
        private System.Windows.Forms.Label label_Symb6;
        private System.Windows.Forms.TextBox textBox_Val6;
        private System.Windows.Forms.TextBox textBox_Desc6;
        private System.Windows.Forms.CheckBox checkBox_Chnl6;
        private System.Windows.Forms.Label label_Symb7;
        private System.Windows.Forms.TextBox textBox_Val7;
        private System.Windows.Forms.TextBox textBox_Desc7;
        private System.Windows.Forms.CheckBox checkBox_Chnl7;
        private System.Windows.Forms.Label label_Symb8;
        private System.Windows.Forms.TextBox textBox_Val8;
        private System.Windows.Forms.TextBox textBox_Desc8;
        private System.Windows.Forms.CheckBox checkBox_Chnl8;

        private System.Windows.Forms.Label label_Symb16;
        private System.Windows.Forms.TextBox textBox_Val16;
        private System.Windows.Forms.TextBox textBox_Desc16;
        private System.Windows.Forms.CheckBox checkBox_Chnl16;
        private System.Windows.Forms.Label label_Symb15;
        private System.Windows.Forms.TextBox textBox_Val15;
        private System.Windows.Forms.TextBox textBox_Desc15;
        private System.Windows.Forms.CheckBox checkBox_Chnl15;
        private System.Windows.Forms.Label label_Symb14;
        private System.Windows.Forms.TextBox textBox_Val14;
        private System.Windows.Forms.TextBox textBox_Desc14;
        private System.Windows.Forms.CheckBox checkBox_Chnl14;
        private System.Windows.Forms.Label label_Symb13;
        private System.Windows.Forms.TextBox textBox_Val13;
        private System.Windows.Forms.TextBox textBox_Desc13;
        private System.Windows.Forms.CheckBox checkBox_Chnl13;
        private System.Windows.Forms.Label label_Symb12;
        private System.Windows.Forms.TextBox textBox_Val12;
        private System.Windows.Forms.TextBox textBox_Desc12;
        private System.Windows.Forms.CheckBox checkBox_Chnl12;
        private System.Windows.Forms.Label label_Symb11;
        private System.Windows.Forms.TextBox textBox_Val11;
        private System.Windows.Forms.TextBox textBox_Desc11;
        private System.Windows.Forms.CheckBox checkBox_Chnl11;
        private System.Windows.Forms.Label label_Symb10;
        private System.Windows.Forms.TextBox textBox_Val10;
        private System.Windows.Forms.TextBox textBox_Desc10;
        private System.Windows.Forms.CheckBox checkBox_Chnl10;
        private System.Windows.Forms.Label label_Symb9;
        private System.Windows.Forms.TextBox textBox_Val9;
        private System.Windows.Forms.TextBox textBox_Desc9;
        private System.Windows.Forms.CheckBox checkBox_Chnl9;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button_Help;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Ok;
        private System.Windows.Forms.Label label_DevStatus;
        #endregion
        #region Variables
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Index i of this array and of the three arrays below holds the controls for channel i+1,
        /// and matches index i of mk_CoinOrBillSettings; every per-channel loop relies on that
        /// alignment.
        /// </summary>
        private CheckBox[] mr_Channels = null;
        private TextBox[] mr_Descriptions = null;
        private TextBox[] mr_Values = null;
        private Label[] mr_Symbols = null;
        /// <summary>
        /// Presets from the XML file that passed IsDeviceTypeMatch; each one's mi_Index records its
        /// position in comboBox_Predefined, or -1 when it is not listed.
        /// </summary>
        private List<r_ConfigSet> mk_ConfigPreSets = null;
        /// <summary>
        /// Keyed by the id attribute of each description unit; the AutoConfig methods look up codes
        /// they build from the device's reported values.
        /// </summary>
        private Dictionary<String, r_CurrencyDescription> mk_CurrencyDescriptionMap = null;
        /// <summary>
        /// Working copy of the 16 channel settings that the form edits; it reaches the device
        /// config only in button_Ok_Click.
        /// </summary>
        private k_cct900Settings.k_DeviceConfig.k_CoinOrBill[] mk_CoinOrBillSettings = null;
        #endregion

        public k_ValidationDeviceForm(k_MainConfigDlg ak_MainConfigDlg, k_cct900Settings.k_DeviceConfig ak_DeviceConfig,
                                        String as_Currency, String as_ConfigPresetsPath)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            // Applies the localised resources to the form itself and then to its child controls,
            // overriding the texts that InitializeComponent set.
            NonSatteliteResourceManager lk_Resources = new NonSatteliteResourceManager(typeof(k_ValidationDeviceForm));
            lk_Resources.ApplyResources(this, "$this");
            lk_Resources.ApplyResoursesRecursive(this);
            //
            // Build lists of all the controls that are shared by all channels.
            //
            mr_Channels = new CheckBox[16];
            mr_Channels[0] = this.checkBox_Chnl1;
            mr_Channels[1] = this.checkBox_Chnl2;
            mr_Channels[2] = this.checkBox_Chnl3;
            mr_Channels[3] = this.checkBox_Chnl4;
            mr_Channels[4] = this.checkBox_Chnl5;
            mr_Channels[5] = this.checkBox_Chnl6;
            mr_Channels[6] = this.checkBox_Chnl7;
            mr_Channels[7] = this.checkBox_Chnl8;
            mr_Channels[8] = this.checkBox_Chnl9;
            mr_Channels[9] = this.checkBox_Chnl10;
            mr_Channels[10] = this.checkBox_Chnl11;
            mr_Channels[11] = this.checkBox_Chnl12;
            mr_Channels[12] = this.checkBox_Chnl13;
            mr_Channels[13] = this.checkBox_Chnl14;
            mr_Channels[14] = this.checkBox_Chnl15;
            mr_Channels[15] = this.checkBox_Chnl16;

            mr_Descriptions = new TextBox[16];
            mr_Descriptions[0] = this.textBox_Desc1;
            mr_Descriptions[1] = this.textBox_Desc2;
            mr_Descriptions[2] = this.textBox_Desc3;
            mr_Descriptions[3] = this.textBox_Desc4;
            mr_Descriptions[4] = this.textBox_Desc5;
            mr_Descriptions[5] = this.textBox_Desc6;
            mr_Descriptions[6] = this.textBox_Desc7;
            mr_Descriptions[7] = this.textBox_Desc8;
            mr_Descriptions[8] = this.textBox_Desc9;
            mr_Descriptions[9] = this.textBox_Desc10;
            mr_Descriptions[10] = this.textBox_Desc11;
            mr_Descriptions[11] = this.textBox_Desc12;
            mr_Descriptions[12] = this.textBox_Desc13;
            mr_Descriptions[13] = this.textBox_Desc14;
            mr_Descriptions[14] = this.textBox_Desc15;
            mr_Descriptions[15] = this.textBox_Desc16;

            mr_Values = new TextBox[16];
            mr_Values[0] = this.textBox_Val1;
            mr_Values[1] = this.textBox_Val2;
            mr_Values[2] = this.textBox_Val3;
            mr_Values[3] = this.textBox_Val4;
            mr_Values[4] = this.textBox_Val5;
            mr_Values[5] = this.textBox_Val6;
            mr_Values[6] = this.textBox_Val7;
            mr_Values[7] = this.textBox_Val8;
            mr_Values[8] = this.textBox_Val9;
            mr_Values[9] = this.textBox_Val10;
            mr_Values[10] = this.textBox_Val11;
            mr_Values[11] = this.textBox_Val12;
            mr_Values[12] = this.textBox_Val13;
            mr_Values[13] = this.textBox_Val14;
            mr_Values[14] = this.textBox_Val15;
            mr_Values[15] = this.textBox_Val16;

            mr_Symbols = new Label[16];
            mr_Symbols[0] = this.label_Symb1;
            mr_Symbols[1] = this.label_Symb2;
            mr_Symbols[2] = this.label_Symb3;
            mr_Symbols[3] = this.label_Symb4;
            mr_Symbols[4] = this.label_Symb5;
            mr_Symbols[5] = this.label_Symb6;
            mr_Symbols[6] = this.label_Symb7;
            mr_Symbols[7] = this.label_Symb8;
            mr_Symbols[8] = this.label_Symb9;
            mr_Symbols[9] = this.label_Symb10;
            mr_Symbols[10] = this.label_Symb11;
            mr_Symbols[11] = this.label_Symb12;
            mr_Symbols[12] = this.label_Symb13;
            mr_Symbols[13] = this.label_Symb14;
            mr_Symbols[14] = this.label_Symb15;
            mr_Symbols[15] = this.label_Symb16;

            // Every channel row shows the same currency text passed in by the caller.
            for(int i = 0; i < mr_Symbols.Length; i++)
            {
                mr_Symbols[i].Text = as_Currency;
            }
            //
            // Store the parameters and initialise the ccTalk device as needed.
            //
            this.mk_DeviceConfig = ak_DeviceConfig;
            // Kept so that closing the form and pressing OK can report back to the dialog that
            // opened it.
            this.mk_MainConfigDlg = ak_MainConfigDlg;
            //
            // Read the configuration file.
            //
            String ls_Path = as_ConfigPresetsPath+ "SiteCash\\ccTalk.xml";
            // Descriptions must be loaded before any Test run, because AutoConfigCoinValues and
            // AutoConfigBillValues read mk_CurrencyDescriptionMap without checking it.
            LoadCurrencyDescriptions(ls_Path);
            // IsDeviceTypeMatch reads mk_DeviceConfig, so this call must stay after the assignment
            // above.
            LoadConfigPresets(ls_Path);
            // A null filter lists every preset, which gives each preset a valid mi_Index for
            // CheckConfigPreset to select.
            InitConfigPresetsComboBox(null);

            // Without a device config the form still shows the preset list, but no device object
            // is created and the controls are left unfilled.
            if(mk_DeviceConfig == null)
            {
                return;
            }
            switch(mk_DeviceConfig.me_Category)
            {
                // Any category other than selector or validator leaves the form without a device
                // object and with unfilled controls.
                default: return;
                case whCcTalkCategory.SelectorDev:
                    mk_Device = new whSelectorComm();
                    checkBox_Escrow.Visible = false; // No escrow for selectors
                    textBox_PinCode.Visible = false; // Everything is unprotected
                    label_Pin.Visible = false; // Everything is unprotected
                    break;
                case whCcTalkCategory.ValidatorDev:
                    mk_Device = new whValidatorComm();
                    break;
            }

            // The device object must exist before the fields below, UpdateCtrlStatus and the Test
            // handler read its Port and Address.
            InitDevice();
            // The list holds Com1 to Com32, so list index i stands for port i+1; for example, port
            // 3 is index 2.
            for(int i = 0; i < 32; i++)// Fill in the ports available on the machine
            {
                comboBox_ComPort.Items.Add(String.Format("Com{0}",i+1));
            }

            // The settings array is created only further down, and setting Text or SelectedIndex
            // here would otherwise run handlers such as textBox_Address_TextChanged, which calls
            // UpdateCtrlStatus and indexes that array.
            mb_SuspendEvents = true;// Avoid all event propagation while changing the GUI contents.
            checkBox_Activate.Checked = mk_DeviceConfig.mb_ConfigEnabled;
            checkBox_Escrow.Checked = mk_DeviceConfig.mb_EscrowEnabled;
            // The address is shown as three zero-padded digits; for example, address 7 becomes
            // "007".
            textBox_Address.Text = String.Format("{0:d3}", mk_DeviceConfig.mc_Address);
            // The saved port must lie in 0..32; port 0 gives index -1, which leaves no port
            // selected.
            comboBox_ComPort.SelectedIndex = mk_DeviceConfig.mi_Port-1;
            textBox_PinCode.Text = k_cct900Settings.k_DeviceConfig.ByteArray2StrPinCode(mk_DeviceConfig.mc_PinCode);
            textBox_ProdCode.Text = mk_DeviceConfig.ms_ProductCode;
            textBox_Manufacturer.Text = mk_DeviceConfig.ms_Manufacturer;

            mk_CoinOrBillSettings = new k_cct900Settings.k_DeviceConfig.k_CoinOrBill[16];
            // With no saved channels, the form starts from 16 empty entries and from the preset
            // whose product code is empty, if there is one.
            if(mk_DeviceConfig.mk_CoinOrBillSettings == null)
            {
                for(int i = 0; i < 16; i++)
                {
                    mk_CoinOrBillSettings[i] = new k_cct900Settings.k_DeviceConfig.k_CoinOrBill();
                }
                // Passing null makes CheckConfigPreset both select and apply the preset with an
                // empty product code; SetConfigPreset then refreshes the table itself, so this
                // path can return early.
                CheckConfigPreset(null);
                UpdateCtrlStatus();
                mb_SuspendEvents = false;
                return;
            }
            else
            {
                // The array slots receive the saved config's own objects rather than copies, so
                // changes made through the form alter those objects in place.
                for(int i = 0; i < 16; i++)
                {
                    mk_CoinOrBillSettings[i] = mk_DeviceConfig.mk_CoinOrBillSettings[i];
                }
                // With a real product code, the matching preset is only selected in the list, not
                // applied, so the saved channels shown below are kept.
                CheckConfigPreset(mk_DeviceConfig.ms_ProductCode);
            }
            UpdateCurrencyTable();
            UpdateCtrlStatus();
            mb_SuspendEvents = false;
        }

        /// <summary>
        /// Fills the description map from every configs/descriptions/unit element; units without an
        /// id are skipped, and a later unit with the same id replaces an earlier one. Returns false
        /// if loading or parsing throws, in which case the map keeps whatever was added before the
        /// failure.
        /// </summary>
        private bool LoadCurrencyDescriptions (String ls_Path)
        {
            mk_CurrencyDescriptionMap = new Dictionary<String, r_CurrencyDescription>();

            try
            {
                XmlDocument lk_Doc = new XmlDocument();
                lk_Doc.XmlResolver = null;
                lk_Doc.Load(ls_Path);
                
                // Unknown attributes are ignored, and desc or image stay unset when absent.
                XmlNodeList lk_NodeList = lk_Doc.SelectNodes("configs/descriptions/unit");
                foreach (XmlNode lk_Node in lk_NodeList)
                {
                    r_CurrencyDescription CurrencyDescription = new r_CurrencyDescription();
                    String ls_Key = null;
                    
                    foreach (XmlNode lk_Attribute in lk_Node.Attributes)
                    {
                        switch(lk_Attribute.Name)
                        {
                            case "id":
                                ls_Key = lk_Attribute.Value;
                                break;
                                
                            case "desc":
                                CurrencyDescription.ms_Description = lk_Attribute.Value;
                                break;
                                
                            case "image":
                                CurrencyDescription.ms_ImageFilename = lk_Attribute.Value;
                                break;
                        }
                    }
                    
                    if (ls_Key != null)
                    {
                        mk_CurrencyDescriptionMap [ls_Key] = CurrencyDescription;
                    }
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one preset from every configs/config element and keeps only those that
        /// IsDeviceTypeMatch accepts. A non-numeric devicetype or value, or a standard or enabled
        /// flag that is not a boolean, throws; the load then stops and returns false, and presets
        /// added before the failure remain in the list.
        /// </summary>
        private bool LoadConfigPresets(String ls_Path)
        {
            mk_ConfigPreSets = new List<r_ConfigSet>();

            try
            {
                XmlDocument lk_Doc = new XmlDocument();
                lk_Doc.XmlResolver = null;
                lk_Doc.Load(ls_Path);
                XmlNodeList lk_NodeList = lk_Doc.SelectNodes("configs/config");
                foreach(XmlNode lk_Node in lk_NodeList)                
                {
                    r_ConfigSet lk_ConfigSet = new r_ConfigSet();
                    foreach(XmlNode lk_Attribute in lk_Node.Attributes)
                    {
                        String ls_Value = lk_Attribute.Value.ToString();
                        switch(lk_Attribute.Name)
                        {
                            case "productcode":
                                lk_ConfigSet.ms_ProductCode = ls_Value;
                                break;

                            case "configtype":
                                lk_ConfigSet.ms_ConfigType = ls_Value;
                                break;

                            case "manufacturer":
                                lk_ConfigSet.ms_ManufacturerID = ls_Value;
                                break;
                            
                            case "devicetype":
                                // int.Parse throws on a non-numeric value, which ends the whole
                                // load through the catch below.
                                lk_ConfigSet.mi_DeviceType = int.Parse(ls_Value);
                                break;

                            case "standard":
                                lk_ConfigSet.mb_Standard = Boolean.Parse(ls_Value);
                                break;
                        }
                        XmlNodeList lk_CoinsList = lk_Node.SelectNodes("coin");
                        foreach(XmlNode lk_CoinNode in lk_CoinsList)
                        {
                            int li_Pos = -1;
                            k_cct900Settings.k_DeviceConfig.k_CoinOrBill lk_CoinSetting = new k_cct900Settings.k_DeviceConfig.k_CoinOrBill();
                            foreach(XmlNode lk_CoinAttribute in lk_CoinNode.Attributes)
                            {
                                ls_Value = lk_CoinAttribute.Value.ToString();
                                switch(lk_CoinAttribute.Name)
                                {
                                    case "position":
                                        li_Pos = int.Parse(ls_Value);
                                        break;

                                    case "enabled":
                                        lk_CoinSetting.mb_Enabled = Boolean.Parse(ls_Value);
                                        break;

                                    case "available":
                                        lk_CoinSetting.mb_Available = Boolean.Parse(ls_Value);
                                        break;

                                    case "desc":
                                        lk_CoinSetting.ms_Description = ls_Value;
                                        break;

                                    case "value":
                                        // The value is parsed with the invariant culture, so the
                                        // file always uses '.' as the decimal point whatever the
                                        // user's locale; for example, "0.5" parses to 0.5
                                        // everywhere.
                                        lk_CoinSetting.mr_Value = k_cct900Settings.k_DeviceConfig.Double2Currency (Double.Parse (ls_Value, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture));
                                        break;

                                    case "image":
                                        lk_CoinSetting.ms_ImageFilename = ls_Value;
                                        break;
                                }
                            }
                            // Positions are 1-based in the file and 0-based in the array; for
                            // example, position="3" fills slot 2. Positions outside 1..16 or
                            // missing (left at -1) are dropped, and a repeated position keeps the
                            // last coin read.
                            if((li_Pos > 0) && (li_Pos <= 16))
                            {
                                li_Pos--;
                                lk_ConfigSet.mr_CoinSettings[li_Pos] = lk_CoinSetting;
                            }
                        }
                        // Fill empty slots
                        for(int i = 0; i < 16; i++)
                        {
                            // Slots that no coin element named get a default entry, so
                            // SetConfigPreset can read all 16 slots without null checks.
                            if(lk_ConfigSet.mr_CoinSettings[i] == null)
                            {
                                lk_ConfigSet.mr_CoinSettings[i] = new k_cct900Settings.k_DeviceConfig.k_CoinOrBill();
                            }
                        }
                    }
                    // Sort out only devices of the correct type and push them into the preset vector.
                    if(IsDeviceTypeMatch(lk_ConfigSet))
                    {
                        mk_ConfigPreSets.Add(lk_ConfigSet);
                    }
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the preset's device type suits the category of the device being
        /// edited. Type 0 is accepted for every category; for a category that is neither selector
        /// nor validator, type 0 is also the only one accepted.
        /// </summary>
        private bool IsDeviceTypeMatch(r_ConfigSet ar_ConfigSet)
        {
            switch(mk_DeviceConfig.me_Category)
            {
                default: // Default is to allow any device
                    break;

                case whCcTalkCategory.SelectorDev:
                    if(ar_ConfigSet.mi_DeviceType == 2)// Only allow selector devices
                    {
                        return true;
                    }
                    break;

                case whCcTalkCategory.ValidatorDev:
                    if(ar_ConfigSet.mi_DeviceType == 40)// Only allow validator devices
                    {
                        return true;
                    }
                    break;
            }
            if(ar_ConfigSet.mi_DeviceType == 0)// Allow devs listed for any type as well
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the preset list. A null or empty product code lists every preset; otherwise the
        /// list shows presets with an empty product code plus those whose code matches exactly. For
        /// example, presets "A", "" and "B" with filter "B" get mi_Index -1, 0 and 1. The list
        /// shows each preset through its ToString.
        /// </summary>
        private void InitConfigPresetsComboBox(String as_ProductCode)
        {
            comboBox_Predefined.Items.Clear();
            foreach(r_ConfigSet lk_Set in mk_ConfigPreSets)
            {
                // Reset first so that a preset left over from an earlier filter cannot keep a
                // stale position.
                lk_Set.mi_Index = -1;// Not in the options list.
                bool inList = false;
                if((as_ProductCode == null) ||
                    (as_ProductCode.Length == 0))
                {
                    inList = true;
                }
                else if(lk_Set.ms_ProductCode.Length == 0)
                {
                    inList = true;
                }
                else if(lk_Set.ms_ProductCode == as_ProductCode)
                {
                    inList = true;
                }
                if(inList)
                {
                    // Add returns the new item's position, so mi_Index always agrees with the
                    // list's SelectedIndex.
                    lk_Set.mi_Index = comboBox_Predefined.Items.Add(lk_Set);
                }
            }
        }

        /// <summary>
        /// Selects the preset whose product code equals the argument, stopping at the first match.
        /// Only a null argument, which is treated as "", also copies the preset's channels into the
        /// working array; a real product code just moves the selection and leaves the current
        /// channels untouched.
        /// </summary>
        private void CheckConfigPreset(String as_ProductCode)
        {
            bool found = false;
            // Use default set
            if(as_ProductCode == null)
            {
                as_ProductCode = "";
                found = true;
            }
            foreach(r_ConfigSet lk_ConfigPreSet in mk_ConfigPreSets)
            {
                if(lk_ConfigPreSet.ms_ProductCode == as_ProductCode)
                {
                    // Setting SelectedIndex runs comboBox_Predefined_SelectedIndexChanged, which
                    // applies the preset unless events are suspended; every caller in this form
                    // suspends them first. An mi_Index of -1 clears the selection.
                    comboBox_Predefined.SelectedIndex = lk_ConfigPreSet.mi_Index;
                    if(found)
                    {
                        SetConfigPreset(lk_ConfigPreSet);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The fields are copied one by one into the existing working entries, so later edits in
        /// the form never change the preset itself. The device-identity boxes are cleared because
        /// the channels no longer come from a tested device.
        /// </summary>
        private void SetConfigPreset(r_ConfigSet ar_ConfigSet)
        {
            for(int i = 0; i < 16; i++)
            {
                mk_CoinOrBillSettings[i].mb_Available = ar_ConfigSet.mr_CoinSettings[i].mb_Available;
                mk_CoinOrBillSettings[i].mb_Enabled = ar_ConfigSet.mr_CoinSettings[i].mb_Enabled;
                mk_CoinOrBillSettings[i].mr_Value = ar_ConfigSet.mr_CoinSettings[i].mr_Value;
                mk_CoinOrBillSettings[i].ms_Description = ar_ConfigSet.mr_CoinSettings[i].ms_Description;
                mk_CoinOrBillSettings[i].ms_ImageFilename = ar_ConfigSet.mr_CoinSettings[i].ms_ImageFilename;
            }
            textBox_ProdCode.Text = ar_ConfigSet.ms_ProductCode;
            textBox_Manufacturer.Text = "";
            textBox_SerialNo.Text = "";
            textBox_Version.Text = "";
            // The table is refreshed before the status, because UpdateCtrlStatus reads the product
            // code just set and the enabled flags the table adjusts.
            UpdateCurrencyTable();
            UpdateCtrlStatus();
        }

        /// <summary>
        /// Writes every entry of the working array into its row. A channel that is not available is
        /// unchecked and its text boxes are disabled.
        /// </summary>
        private void UpdateCurrencyTable()
        {
            for (int i = 0; i < 16; i++ )
            {
                mr_Descriptions[i].Text = mk_CoinOrBillSettings[i].ms_Description;
                // CurrentCulture's number format is normally read-only, so setting CurrencySymbol
                // needs a writable clone.
                CultureInfo lk_Culture = (CultureInfo) CultureInfo.CurrentCulture.Clone();
                lk_Culture.NumberFormat.CurrencySymbol = "";
                // The stored value is divided by 10000 and shown in the current culture's currency
                // format with an empty symbol; for example, 25000 becomes 2.50 under a culture
                // that uses two decimals. button_Ok_Click parses this text back with the same
                // culture.
                mr_Values[i].Text = (mk_CoinOrBillSettings[i].mr_Value/new decimal(10000)).ToString("C",lk_Culture);
                // Enabled is forced off for unavailable channels, so a channel can only be enabled
                // if the device or preset reports it as available.
                mk_CoinOrBillSettings[i].mb_Enabled = (mk_CoinOrBillSettings[i].mb_Enabled && mk_CoinOrBillSettings[i].mb_Available);
                mr_Channels[i].Checked = mk_CoinOrBillSettings[i].mb_Enabled;
                mr_Descriptions[i].Enabled = mk_CoinOrBillSettings[i].mb_Enabled;
                mr_Values[i].Enabled = mk_CoinOrBillSettings[i].mb_Enabled;
                mr_Channels[i].Enabled = mk_CoinOrBillSettings[i].mb_Available;
            }
        }

        /// <summary>
        /// Recomputes the channel checkboxes and the enabled states of Activate and Test from the
        /// working array and the device object; it can be called with events either suspended or
        /// live because it restores the previous flag on exit.
        /// </summary>
        private void UpdateCtrlStatus()
        {
            bool lb_PrevSuspend = mb_SuspendEvents;
            // Setting Checked below fires checkBox_Chnl_CheckedChanged, which toggles the setting
            // rather than reading the box, so without suspension each update would flip the flag
            // it has just written.
            mb_SuspendEvents = true;

            // The status message is cleared on every call; a caller that wants to show an error
            // must set it after calling this method.
            label_DevStatus.Text = "";

            bool lb_AnyChnlChecked = false;
            for(int i = 0; i < 16; i++)// For all the channels.
            {
                mk_CoinOrBillSettings[i].mb_Enabled = (mk_CoinOrBillSettings[i].mb_Enabled && mk_CoinOrBillSettings[i].mb_Available);
                mr_Channels[i].Checked = mk_CoinOrBillSettings[i].mb_Enabled;
                mr_Descriptions[i].Enabled = mk_CoinOrBillSettings[i].mb_Enabled;
                mr_Values[i].Enabled = mk_CoinOrBillSettings[i].mb_Enabled;
                mr_Channels[i].Enabled = mk_CoinOrBillSettings[i].mb_Available;
                lb_AnyChnlChecked |= mr_Channels[i].Checked;
            }
            // Activation needs at least one checked channel, a port and address of 1 or more, and
            // a non-empty product code; if any of these is missing, Activate is unticked and
            // disabled.
            if(lb_AnyChnlChecked)
            {
                if((mk_Device.Port < 1) ||
                    (mk_Device.Address < 1)||
                    (textBox_ProdCode.Text.Length < 1))
                {
                    lb_AnyChnlChecked = false;
                }
            }
            checkBox_Activate.Checked = (checkBox_Activate.Checked && lb_AnyChnlChecked);
            checkBox_Activate.Enabled = lb_AnyChnlChecked;

            // Testing needs only a port and an address; the channels and the product code are not
            // required.
            button_Test.Enabled = (mk_Device.Port > 0) && (mk_Device.Address > 0);

            mb_SuspendEvents = lb_PrevSuspend;
        }

        /// <summary>
        /// Reads the 16 coin values and status flags from the open selector and rebuilds the
        /// working array from them. A value of 0.0001 or less marks the channel as not available
        /// and clears its description and value; otherwise the channel is marked available, given
        /// the reported value, and given a description from the map or a generated one.
        /// </summary>
        private void AutoConfigCoinValues()
        {
            whCoinValue[] lr_Values = new whCoinValue[16];
            whSelCoinStatus[] lr_Flags = new whSelCoinStatus[16];
            (mk_Device as whSelectorComm).GetCoinValues(ref lr_Values);
            (mk_Device as whSelectorComm).GetCoinStates(ref lr_Flags);

            for (int i = 0; i < 16; i++)
            {
                // The device reports its inhibit-status bits, set for an enabled channel (as Init
                // writes them). A later update still clears this if the channel is unavailable.
                mk_CoinOrBillSettings[i].mb_Enabled = lr_Flags[i].Inhibit;
                // The small threshold treats a value that is zero apart from floating-point noise
                // as no coin.
                if (lr_Values[i].Value > 0.0001)
                {
                    mk_CoinOrBillSettings[i].mb_Available = true;
                    mk_CoinOrBillSettings[i].mr_Value = k_cct900Settings.k_DeviceConfig.Double2Currency (lr_Values[i].Value);
                    
                    // As this is a Selector, try to get description and image from the Descriptions file, using
                    // only the Retrieval Code with '001' and '0A' (Euro coin system).
                    String ls_Code = String.Format (@"{0}{1:d3}A", lr_Values[i].ID, lr_Values[i].IntValue);

                    r_CurrencyDescription lk_CurrencyDescription;
                    
                    if (mk_CurrencyDescriptionMap.TryGetValue (ls_Code, out lk_CurrencyDescription))
                    {
                        mk_CoinOrBillSettings[i].ms_Description = lk_CurrencyDescription.ms_Description;
                        mk_CoinOrBillSettings[i].ms_ImageFilename = lk_CurrencyDescription.ms_ImageFilename;
                    }
                    else
                    {
                        // Fallback text joins the value and the ID; for example, 0.5 and "XX" give
                        // "0.5 XX", with the number formatted in the current culture.
                        mk_CoinOrBillSettings[i].ms_Description = String.Format ("{0} {1}", lr_Values[i].Value, lr_Values[i].ID);
                        mk_CoinOrBillSettings[i].ms_ImageFilename = "";
                    }
                }
                else
                {
                    mk_CoinOrBillSettings[i].ms_Description = "";
                    mk_CoinOrBillSettings[i].mr_Value = new decimal(0);
                    mk_CoinOrBillSettings[i].mb_Available = false;
                }
            }
        }

        /// <summary>
        /// Same flow as AutoConfigCoinValues, but it uses the validator's bill values and flags,
        /// and a four-digit field in the description key.
        /// </summary>
        private void AutoConfigBillValues()
        {
            whBillValue[] lr_Values = new whBillValue[16];
            whValBillStatus[] lr_Flags = new whValBillStatus[16];
            (mk_Device as whValidatorComm).GetBillValues(ref lr_Values);
            (mk_Device as whValidatorComm).GetBillStates(ref lr_Flags);

            for (int i = 0; i < 16; i++)
            {
                // Taken from the device's inhibit flag in the same way as for coins;
                // UpdateCurrencyTable later clears it again for channels marked unavailable below.
                mk_CoinOrBillSettings[i].mb_Enabled = lr_Flags[i].Inhibit;
                if (lr_Values[i].Value > 0.0001)
                {
                    mk_CoinOrBillSettings[i].mb_Available = true;
                    mk_CoinOrBillSettings[i].mr_Value = k_cct900Settings.k_DeviceConfig.Double2Currency (lr_Values[i].Value);
                    
                    // As this is a Validator, try to get description and image from the Descriptions file, using
                    // only the Retrieval Code with '0001' and '0A' (Euro coin system).
                    String ls_Code = String.Format (@"{0}{1:d4}A", lr_Values[i].ID, (int) lr_Values[i].Value);

                    r_CurrencyDescription lk_CurrencyDescription;
                    
                    if (mk_CurrencyDescriptionMap.TryGetValue (ls_Code, out lk_CurrencyDescription))
                    {
                        mk_CoinOrBillSettings[i].ms_Description = lk_CurrencyDescription.ms_Description;
                        mk_CoinOrBillSettings[i].ms_ImageFilename = lk_CurrencyDescription.ms_ImageFilename;
                    }
                    else
                    {
                        mk_CoinOrBillSettings[i].ms_Description = String.Format ("{0} {1}", lr_Values[i].Value, lr_Values[i].ID);
                        mk_CoinOrBillSettings[i].ms_ImageFilename = "";
                    }
                }
                else
                {
                    mk_CoinOrBillSettings[i].ms_Description = "";
                    mk_CoinOrBillSettings[i].mr_Value = new decimal(0);
                    mk_CoinOrBillSettings[i].mb_Available = false;
                }
            }
        }

        private void k_ValidationDeviceForm_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Runs for OK, Cancel and the window's close box alike, since each of them ends in Close,
        /// so the main dialog is always told when this form goes away.
        /// </summary>
        private void k_ValidationDeviceForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            mk_MainConfigDlg.OnDeviceClosed(this);
        }

        /// <summary>
        /// Port, address, checksum, encryption and PIN are taken from the device object, which the
        /// handlers and Test keep up to date, rather than from the text boxes.
        /// </summary>
        private void button_Ok_Click(object sender, System.EventArgs e)
        {
            mk_DeviceConfig.mb_ConfigEnabled = checkBox_Activate.Checked;
            mk_DeviceConfig.mi_Port = mk_Device.Port;
            mk_DeviceConfig.mc_Address = mk_Device.Address;
            mk_DeviceConfig.me_ChecksumType = mk_Device.ChecksumType;
            mk_DeviceConfig.me_EncryptionMode = mk_Device.EncryptionMode;
            mk_DeviceConfig.mc_PinCode = mk_Device.GetPINCode();
            mk_DeviceConfig.mb_EscrowEnabled = checkBox_Escrow.Checked;
            mk_DeviceConfig.ms_ProductCode = textBox_ProdCode.Text;
            mk_DeviceConfig.ms_Manufacturer = textBox_Manufacturer.Text;

            // A config that had no channel array gets a new one, which the loop below fills
            // completely.
            if(mk_DeviceConfig.mk_CoinOrBillSettings == null)
            {
                mk_DeviceConfig.mk_CoinOrBillSettings = new k_cct900Settings.k_DeviceConfig.k_CoinOrBill[16];
            }
            for(int i = 0; i < 16; i++)
            {
                mk_CoinOrBillSettings[i].ms_Description = mr_Descriptions[i].Text;
                
                try
                {
                    // The text is read back with the culture used by UpdateCurrencyTable; if it
                    // does not parse, the catch leaves the channel's previous value in place.
                    mk_CoinOrBillSettings[i].mr_Value = k_cct900Settings.k_DeviceConfig.Double2Currency(Double.Parse(mr_Values[i].Text, NumberStyles.Currency, CultureInfo.CurrentCulture));
                }
                catch (Exception)
                {
                }

                // Stores the working entry itself, so the saved config and this form share the
                // object from this point.
                mk_DeviceConfig.mk_CoinOrBillSettings[i] = mk_CoinOrBillSettings[i];
            }
            // The main dialog is told before Close, and Close then runs FormClosing, which reports
            // the form as closed.
            mk_MainConfigDlg.UpdateDeviceItem(mk_DeviceConfig);
            Close();
        }

        private void button_Cancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void comboBox_ComPort_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (mb_SuspendEvents)
            {
                return;
            }
            // Index 0 is Com1, so the port number is the list index plus one.
            mk_Device.Port = (comboBox_ComPort.SelectedIndex+1);
        }

        private void textBox_Address_TextChanged(object sender, System.EventArgs e)
        {
            if(mb_SuspendEvents)
            {
                return;
            }
            try
            {
                // byte.Parse throws for text that is not a number from 0 to 255, for example
                // "300"; the catch then keeps the device's previous address and skips the status
                // update.
                mk_Device.Address = byte.Parse(textBox_Address.Text);
                UpdateCtrlStatus();
            }
            catch(Exception)
            {
            }
        }

        private void textBox_PinCode_TextChanged(object sender, System.EventArgs e)
        {
            if(mb_SuspendEvents)
            {
                return;
            }
            try
            {
                // Text that cannot be converted to a PIN is ignored by the catch, leaving the
                // device's previous PIN set.
                mk_Device.InitPINCode(k_cct900Settings.k_DeviceConfig.StrPinCode2ByteArray(textBox_PinCode.Text));
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Shared by the address and PIN boxes: the text must parse as an int, and setting Cancel
        /// keeps focus in the box until it does. For the PIN, an empty box is accepted and more
        /// than six characters is rejected before parsing.
        /// </summary>
        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(mb_SuspendEvents)
            {
                return;
            }
            try
            {
                if(sender == textBox_PinCode)
                {
                    if(textBox_PinCode.Text.Length == 0)
                    {
                        return; // Allow empty strings as well
                    }
                    if(textBox_PinCode.Text.Length > 6)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                int.Parse((sender as TextBox).Text);
            }
            catch(Exception)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Applies the preset whose recorded mi_Index equals the new selection. Events stay
        /// suspended while SetConfigPreset rewrites the controls, and the flag is then set to false
        /// rather than restored.
        /// </summary>
        private void comboBox_Predefined_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(mb_SuspendEvents)
            {
                return;
            }
            mb_SuspendEvents = true;
            foreach(r_ConfigSet lk_ConfigPreSet in mk_ConfigPreSets)
            {
                if(lk_ConfigPreSet.mi_Index == comboBox_Predefined.SelectedIndex)
                {
                    SetConfigPreset(lk_ConfigPreSet);
                    break;
                }
            }
            mb_SuspendEvents = false;
        }

        /// <summary>
        /// Opens the port, resets the device, waits for it to report a category, copies its
        /// identity into the form and, if the category matches, reads its channel values. The
        /// connection is closed again on every exit path.
        /// </summary>
        private void button_Test_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            whCcTalkErrors lc_Result = mk_Device.OpenComm();
            // On an open failure, the error text is taken from the device's LastError, and the
            // connection is closed before returning.
            if(lc_Result != whCcTalkErrors.DEVNOERROR)
            {
                Cursor.Current = Cursors.Arrow;
                label_DevStatus.Text = k_ccTalkDevice.CommErrorString(mk_Device.LastError);
                mk_Device.CloseComm();
                return;
            }
            // No command succeeds before the reset completes; the argument is passed straight to
            // the device object.
            mk_Device.ResetDevice(100);// No command will succeed until after the reset. Time depends on device.
            int li_Counter = 0;
            // The counter is incremented before the test, so the loop sleeps at most four times,
            // about 400 ms, before carrying on with whatever category the device reports.
            while((mk_Device.Category == whCcTalkCategory.UnknownDev) && (++li_Counter < 5))
            {
                System.Threading.Thread.Sleep(100);
            }
            Cursor.Current = Cursors.Arrow;
            mb_SuspendEvents = true;
            // After a test the configuration is left inactive, so the user has to tick Activate
            // again once the channels look right.
            checkBox_Activate.Checked = false;
            textBox_Address.Text = String.Format("{0:d3}", mk_Device.Address);
            comboBox_ComPort.SelectedIndex = mk_Device.Port-1;
            textBox_PinCode.Text = k_cct900Settings.k_DeviceConfig.ByteArray2StrPinCode(mk_Device.GetPINCode());
            textBox_ProdCode.Text = mk_Device.ProductCode;
            textBox_Manufacturer.Text = mk_Device.Manufacturer;
            textBox_SerialNo.Text = mk_Device.SerialNumber.ToString();
            textBox_Version.Text = mk_Device.SoftwareRevision;

            // A device of the wrong category keeps its identity fields, but its product code is
            // cleared so that UpdateCtrlStatus disables Activate. The message is written after
            // that call, because UpdateCtrlStatus clears the status label.
            if(mk_Device.Category != mk_DeviceConfig.me_Category)
            {
                textBox_ProdCode.Text = "";
                UpdateCtrlStatus();
                String ls_Stat = k_ResourceManager.RetriveString("IDS_WRONGDEVICE");
                // The message template is filled with the localised names of the found and
                // expected categories, looked up under "Category." plus the enum name.
                label_DevStatus.Text = String.Format(ls_Stat,k_ResourceManager.RetriveString("Category."+mk_Device.Category.ToString()),k_ResourceManager.RetriveString("Category."+mk_DeviceConfig.me_Category.ToString()));
                mb_SuspendEvents = false;
                mk_Device.CloseComm();
                return;
            }
            switch(mk_Device.Category)
            {
                case whCcTalkCategory.SelectorDev:
                    AutoConfigCoinValues();
                    break;

                case whCcTalkCategory.ValidatorDev:
                    AutoConfigBillValues();
                    break;
            }

            // Only selects the preset matching the device's product code, so the values just read
            // from the device are not overwritten.
            CheckConfigPreset(mk_Device.ProductCode);
            mk_Device.CloseComm();
            // The table and status are refreshed while events are still suspended, so the
            // programmatic Checked changes do not toggle the channels.
            UpdateCurrencyTable();
            UpdateCtrlStatus();
            mb_SuspendEvents = false;
        }

        /// <summary>
        /// Finds the row by comparing the sender with each checkbox and toggles that entry's flag.
        /// UpdateCtrlStatus then clears it again if the channel is unavailable and recomputes
        /// Activate.
        /// </summary>
        private void checkBox_Chnl_CheckedChanged(object sender, System.EventArgs e)
        {
            if(mb_SuspendEvents)
            {
                return;
            }
            for(int i = 0; i < 16; i++)
            {
                if(mr_Channels[i] == sender)
                {
                    mk_CoinOrBillSettings[i].mb_Enabled = ! mk_CoinOrBillSettings[i].mb_Enabled;
                    break;
                }
            }
            UpdateCtrlStatus();
        }

        /// <summary>
        /// Accepts only text that parses as a number in the current culture's currency style,
        /// matching what button_Ok_Click later parses; setting Cancel keeps focus in the box.
        /// </summary>
        private void textBox_ValueValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(mb_SuspendEvents)
            {
                return;
            }
            try
            {
                Double.Parse((sender as TextBox).Text, NumberStyles.Currency, CultureInfo.CurrentCulture);
            }
            catch(Exception)
            {
                e.Cancel = true;
            }
        }

        private void button_Help_Click(object sender, System.EventArgs e)
        {
            // The page name is appended as a query to the configured help path, and the result is
            // passed as the argument to the program started below.
            String ls_Path = mk_MainConfigDlg.Settings.HelpPath+ "?cct900.htm";
            Process.Start("iexplore.exe",ls_Path);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released when disposing is true; the base class releases
            // the rest in both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(k_ValidationDeviceForm));
            this.checkBox_Activate = new System.Windows.Forms.CheckBox();
            this.label_Comport = new System.Windows.Forms.Label();
            this.comboBox_ComPort = new System.Windows.Forms.ComboBox();
            this.label_Address = new System.Windows.Forms.Label();
            this.textBox_Address = new System.Windows.Forms.TextBox();
            this.button_Test = new System.Windows.Forms.Button();
            this.label_Pin = new System.Windows.Forms.Label();
            this.textBox_PinCode = new System.Windows.Forms.TextBox();
            this.checkBox_Escrow = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label_DeviseInfo = new System.Windows.Forms.Label();
            this.label_Manufacturer = new System.Windows.Forms.Label();
            this.textBox_Manufacturer = new System.Windows.Forms.TextBox();
            this.label_SerialNo = new System.Windows.Forms.Label();
            this.textBox_SerialNo = new System.Windows.Forms.TextBox();
            this.label_ProdCode = new System.Windows.Forms.Label();
            this.textBox_ProdCode = new System.Windows.Forms.TextBox();
            this.label_Version = new System.Windows.Forms.Label();
            this.textBox_Version = new System.Windows.Forms.TextBox();
            this.label_Config = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label_Predefined = new System.Windows.Forms.Label();
            this.comboBox_Predefined = new System.Windows.Forms.ComboBox();
            this.label_Channel = new System.Windows.Forms.Label();
            this.label_Desc = new System.Windows.Forms.Label();
            this.label_Value = new System.Windows.Forms.Label();
            this.checkBox_Chnl1 = new System.Windows.Forms.CheckBox();
            this.textBox_Desc1 = new System.Windows.Forms.TextBox();
            this.textBox_Val1 = new System.Windows.Forms.TextBox();
            this.label_Symb1 = new System.Windows.Forms.Label();
            this.label_Value2 = new System.Windows.Forms.Label();
            this.label_Desc2 = new System.Windows.Forms.Label();
            this.label_Channel2 = new System.Windows.Forms.Label();
            this.label_Symb2 = new System.Windows.Forms.Label();
            this.textBox_Val2 = new System.Windows.Forms.TextBox();
            this.textBox_Desc2 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl2 = new System.Windows.Forms.CheckBox();
            this.label_Symb3 = new System.Windows.Forms.Label();
            this.textBox_Val3 = new System.Windows.Forms.TextBox();
            this.textBox_Desc3 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl3 = new System.Windows.Forms.CheckBox();
            this.label_Symb4 = new System.Windows.Forms.Label();
            this.textBox_Val4 = new System.Windows.Forms.TextBox();
            this.textBox_Desc4 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl4 = new System.Windows.Forms.CheckBox();
            this.label_Symb5 = new System.Windows.Forms.Label();
            this.textBox_Val5 = new System.Windows.Forms.TextBox();
            this.textBox_Desc5 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl5 = new System.Windows.Forms.CheckBox();
            this.label_Symb6 = new System.Windows.Forms.Label();
            this.textBox_Val6 = new System.Windows.Forms.TextBox();
            this.textBox_Desc6 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl6 = new System.Windows.Forms.CheckBox();
            this.label_Symb7 = new System.Windows.Forms.Label();
            this.textBox_Val7 = new System.Windows.Forms.TextBox();
            this.textBox_Desc7 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl7 = new System.Windows.Forms.CheckBox();
            this.label_Symb8 = new System.Windows.Forms.Label();
            this.textBox_Val8 = new System.Windows.Forms.TextBox();
            this.textBox_Desc8 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl8 = new System.Windows.Forms.CheckBox();
            this.label_Symb16 = new System.Windows.Forms.Label();
            this.textBox_Val16 = new System.Windows.Forms.TextBox();
            this.textBox_Desc16 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl16 = new System.Windows.Forms.CheckBox();
            this.label_Symb15 = new System.Windows.Forms.Label();
            this.textBox_Val15 = new System.Windows.Forms.TextBox();
            this.textBox_Desc15 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl15 = new System.Windows.Forms.CheckBox();
            this.label_Symb14 = new System.Windows.Forms.Label();
            this.textBox_Val14 = new System.Windows.Forms.TextBox();
            this.textBox_Desc14 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl14 = new System.Windows.Forms.CheckBox();
            this.label_Symb13 = new System.Windows.Forms.Label();
            this.textBox_Val13 = new System.Windows.Forms.TextBox();
            this.textBox_Desc13 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl13 = new System.Windows.Forms.CheckBox();
            this.label_Symb12 = new System.Windows.Forms.Label();
            this.textBox_Val12 = new System.Windows.Forms.TextBox();
            this.textBox_Desc12 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl12 = new System.Windows.Forms.CheckBox();
            this.label_Symb11 = new System.Windows.Forms.Label();
            this.textBox_Val11 = new System.Windows.Forms.TextBox();
            this.textBox_Desc11 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl11 = new System.Windows.Forms.CheckBox();
            this.label_Symb10 = new System.Windows.Forms.Label();
            this.textBox_Val10 = new System.Windows.Forms.TextBox();
            this.textBox_Desc10 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl10 = new System.Windows.Forms.CheckBox();
            this.label_Symb9 = new System.Windows.Forms.Label();
            this.textBox_Val9 = new System.Windows.Forms.TextBox();
            this.textBox_Desc9 = new System.Windows.Forms.TextBox();
            this.checkBox_Chnl9 = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button_Help = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_Ok = new System.Windows.Forms.Button();
            this.label_DevStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // checkBox_Activate
            //
            this.checkBox_Activate.AccessibleDescription = null;
            this.checkBox_Activate.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Activate, "checkBox_Activate");
            this.checkBox_Activate.BackgroundImage = null;
            this.checkBox_Activate.Font = null;
            this.checkBox_Activate.Name = "checkBox_Activate";
            this.checkBox_Activate.UseVisualStyleBackColor = true;
            //
            // label_Comport
            //
            this.label_Comport.AccessibleDescription = null;
            this.label_Comport.AccessibleName = null;
            resources.ApplyResources(this.label_Comport, "label_Comport");
            this.label_Comport.Font = null;
            this.label_Comport.Name = "label_Comport";
            //
            // comboBox_ComPort
            //
            this.comboBox_ComPort.AccessibleDescription = null;
            this.comboBox_ComPort.AccessibleName = null;
            resources.ApplyResources(this.comboBox_ComPort, "comboBox_ComPort");
            this.comboBox_ComPort.BackgroundImage = null;
            this.comboBox_ComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ComPort.Font = null;
            this.comboBox_ComPort.FormattingEnabled = true;
            this.comboBox_ComPort.Name = "comboBox_ComPort";
            this.comboBox_ComPort.SelectedIndexChanged += new System.EventHandler(this.comboBox_ComPort_SelectedIndexChanged);
            //
            // label_Address
            //
            this.label_Address.AccessibleDescription = null;
            this.label_Address.AccessibleName = null;
            resources.ApplyResources(this.label_Address, "label_Address");
            this.label_Address.Font = null;
            this.label_Address.Name = "label_Address";
            //
            // textBox_Address
            //
            this.textBox_Address.AccessibleDescription = null;
            this.textBox_Address.AccessibleName = null;
            resources.ApplyResources(this.textBox_Address, "textBox_Address");
            this.textBox_Address.BackgroundImage = null;
            this.textBox_Address.Font = null;
            this.textBox_Address.Name = "textBox_Address";
            this.textBox_Address.TextChanged += new System.EventHandler(this.textBox_Address_TextChanged);
            this.textBox_Address.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            //
            // button_Test
            //
            this.button_Test.AccessibleDescription = null;
            this.button_Test.AccessibleName = null;
            resources.ApplyResources(this.button_Test, "button_Test");
            this.button_Test.BackgroundImage = null;
            this.button_Test.Font = null;
            this.button_Test.Name = "button_Test";
            this.button_Test.UseVisualStyleBackColor = true;
            this.button_Test.Click += new System.EventHandler(this.button_Test_Click);
            //
            // label_Pin
            //
            this.label_Pin.AccessibleDescription = null;
            this.label_Pin.AccessibleName = null;
            resources.ApplyResources(this.label_Pin, "label_Pin");
            this.label_Pin.Font = null;
            this.label_Pin.Name = "label_Pin";
            //
            // textBox_PinCode
            //
            this.textBox_PinCode.AccessibleDescription = null;
            this.textBox_PinCode.AccessibleName = null;
            resources.ApplyResources(this.textBox_PinCode, "textBox_PinCode");
            this.textBox_PinCode.BackgroundImage = null;
            this.textBox_PinCode.Font = null;
            this.textBox_PinCode.Name = "textBox_PinCode";
            this.textBox_PinCode.TextChanged += new System.EventHandler(this.textBox_PinCode_TextChanged);
            this.textBox_PinCode.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            //
            // checkBox_Escrow
            //
            this.checkBox_Escrow.AccessibleDescription = null;
            this.checkBox_Escrow.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Escrow, "checkBox_Escrow");
            this.checkBox_Escrow.BackgroundImage = null;
            this.checkBox_Escrow.Font = null;
            this.checkBox_Escrow.Name = "checkBox_Escrow";
            this.checkBox_Escrow.UseVisualStyleBackColor = true;
            //
            // groupBox1
            //
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            //
            // label_DeviseInfo
            //
            this.label_DeviseInfo.AccessibleDescription = null;
            this.label_DeviseInfo.AccessibleName = null;
            resources.ApplyResources(this.label_DeviseInfo, "label_DeviseInfo");
            this.label_DeviseInfo.Font = null;
            this.label_DeviseInfo.Name = "label_DeviseInfo";
            //
            // label_Manufacturer
            //
            this.label_Manufacturer.AccessibleDescription = null;
            this.label_Manufacturer.AccessibleName = null;
            resources.ApplyResources(this.label_Manufacturer, "label_Manufacturer");
            this.label_Manufacturer.Font = null;
            this.label_Manufacturer.Name = "label_Manufacturer";
            //
            // textBox_Manufacturer
            //
            this.textBox_Manufacturer.AccessibleDescription = null;
            this.textBox_Manufacturer.AccessibleName = null;
            resources.ApplyResources(this.textBox_Manufacturer, "textBox_Manufacturer");
            this.textBox_Manufacturer.BackgroundImage = null;
            this.textBox_Manufacturer.Font = null;
            this.textBox_Manufacturer.Name = "textBox_Manufacturer";
            this.textBox_Manufacturer.ReadOnly = true;
            //
            // label_SerialNo
            //
            this.label_SerialNo.AccessibleDescription = null;
            this.label_SerialNo.AccessibleName = null;
            resources.ApplyResources(this.label_SerialNo, "label_SerialNo");
            this.label_SerialNo.Font = null;
            this.label_SerialNo.Name = "label_SerialNo";
            //
            // textBox_SerialNo
            //
            this.textBox_SerialNo.AccessibleDescription = null;
            this.textBox_SerialNo.AccessibleName = null;
            resources.ApplyResources(this.textBox_SerialNo, "textBox_SerialNo");
            this.textBox_SerialNo.BackgroundImage = null;
            this.textBox_SerialNo.Font = null;
            this.textBox_SerialNo.Name = "textBox_SerialNo";
            this.textBox_SerialNo.ReadOnly = true;
            //
            // label_ProdCode
            //
            this.label_ProdCode.AccessibleDescription = null;
            this.label_ProdCode.AccessibleName = null;
            resources.ApplyResources(this.label_ProdCode, "label_ProdCode");
            this.label_ProdCode.Font = null;
            this.label_ProdCode.Name = "label_ProdCode";
            //
            // textBox_ProdCode
            //
            this.textBox_ProdCode.AccessibleDescription = null;
            this.textBox_ProdCode.AccessibleName = null;
            resources.ApplyResources(this.textBox_ProdCode, "textBox_ProdCode");
            this.textBox_ProdCode.BackgroundImage = null;
            this.textBox_ProdCode.Font = null;
            this.textBox_ProdCode.Name = "textBox_ProdCode";
            this.textBox_ProdCode.ReadOnly = true;
            //
            // label_Version
            //
            this.label_Version.AccessibleDescription = null;
            this.label_Version.AccessibleName = null;
            resources.ApplyResources(this.label_Version, "label_Version");
            this.label_Version.Font = null;
            this.label_Version.Name = "label_Version";
            //
            // textBox_Version
            //
            this.textBox_Version.AccessibleDescription = null;
            this.textBox_Version.AccessibleName = null;
            resources.ApplyResources(this.textBox_Version, "textBox_Version");
            this.textBox_Version.BackgroundImage = null;
            this.textBox_Version.Font = null;
            this.textBox_Version.Name = "textBox_Version";
            this.textBox_Version.ReadOnly = true;
            //
            // label_Config
            //
            this.label_Config.AccessibleDescription = null;
            this.label_Config.AccessibleName = null;
            resources.ApplyResources(this.label_Config, "label_Config");
            this.label_Config.Font = null;
            this.label_Config.Name = "label_Config";
            //
            // groupBox2
            //
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            //
            // label_Predefined
            //
            this.label_Predefined.AccessibleDescription = null;
            this.label_Predefined.AccessibleName = null;
            resources.ApplyResources(this.label_Predefined, "label_Predefined");
            this.label_Predefined.Font = null;
            this.label_Predefined.Name = "label_Predefined";
            //
            // comboBox_Predefined
            //
            this.comboBox_Predefined.AccessibleDescription = null;
            this.comboBox_Predefined.AccessibleName = null;
            resources.ApplyResources(this.comboBox_Predefined, "comboBox_Predefined");
            this.comboBox_Predefined.BackgroundImage = null;
            this.comboBox_Predefined.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Predefined.Font = null;
            this.comboBox_Predefined.FormattingEnabled = true;
            this.comboBox_Predefined.Name = "comboBox_Predefined";
            this.comboBox_Predefined.SelectedIndexChanged += new System.EventHandler(this.comboBox_Predefined_SelectedIndexChanged);
            //
            // label_Channel
            //
            this.label_Channel.AccessibleDescription = null;
            this.label_Channel.AccessibleName = null;
            resources.ApplyResources(this.label_Channel, "label_Channel");
            this.label_Channel.Font = null;
            this.label_Channel.Name = "label_Channel";
            //
            // label_Desc
            //
            this.label_Desc.AccessibleDescription = null;
            this.label_Desc.AccessibleName = null;
            resources.ApplyResources(this.label_Desc, "label_Desc");
            this.label_Desc.Font = null;
            this.label_Desc.Name = "label_Desc";
            //
            // label_Value
            //
            this.label_Value.AccessibleDescription = null;
            this.label_Value.AccessibleName = null;
            resources.ApplyResources(this.label_Value, "label_Value");
            this.label_Value.Font = null;
            this.label_Value.Name = "label_Value";
            //
            // checkBox_Chnl1
            //
            this.checkBox_Chnl1.AccessibleDescription = null;
            this.checkBox_Chnl1.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl1, "checkBox_Chnl1");
            this.checkBox_Chnl1.BackgroundImage = null;
            this.checkBox_Chnl1.Font = null;
            this.checkBox_Chnl1.Name = "checkBox_Chnl1";
            this.checkBox_Chnl1.UseVisualStyleBackColor = true;
            this.checkBox_Chnl1.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // textBox_Desc1
            //
            this.textBox_Desc1.AccessibleDescription = null;
            this.textBox_Desc1.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc1, "textBox_Desc1");
            this.textBox_Desc1.BackgroundImage = null;
            this.textBox_Desc1.Font = null;
            this.textBox_Desc1.Name = "textBox_Desc1";
            //
            // textBox_Val1
            //
            this.textBox_Val1.AccessibleDescription = null;
            this.textBox_Val1.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val1, "textBox_Val1");
            this.textBox_Val1.BackgroundImage = null;
            this.textBox_Val1.Font = null;
            this.textBox_Val1.Name = "textBox_Val1";
            this.textBox_Val1.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // label_Symb1
            //
            this.label_Symb1.AccessibleDescription = null;
            this.label_Symb1.AccessibleName = null;
            resources.ApplyResources(this.label_Symb1, "label_Symb1");
            this.label_Symb1.Font = null;
            this.label_Symb1.Name = "label_Symb1";
            //
            // label_Value2
            //
            this.label_Value2.AccessibleDescription = null;
            this.label_Value2.AccessibleName = null;
            resources.ApplyResources(this.label_Value2, "label_Value2");
            this.label_Value2.Font = null;
            this.label_Value2.Name = "label_Value2";
            //
            // label_Desc2
            //
            this.label_Desc2.AccessibleDescription = null;
            this.label_Desc2.AccessibleName = null;
            resources.ApplyResources(this.label_Desc2, "label_Desc2");
            this.label_Desc2.Font = null;
            this.label_Desc2.Name = "label_Desc2";
            //
            // label_Channel2
            //
            this.label_Channel2.AccessibleDescription = null;
            this.label_Channel2.AccessibleName = null;
            resources.ApplyResources(this.label_Channel2, "label_Channel2");
            this.label_Channel2.Font = null;
            this.label_Channel2.Name = "label_Channel2";
            //
            // label_Symb2
            //
            this.label_Symb2.AccessibleDescription = null;
            this.label_Symb2.AccessibleName = null;
            resources.ApplyResources(this.label_Symb2, "label_Symb2");
            this.label_Symb2.Font = null;
            this.label_Symb2.Name = "label_Symb2";
            //
            // textBox_Val2
            //
            this.textBox_Val2.AccessibleDescription = null;
            this.textBox_Val2.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val2, "textBox_Val2");
            this.textBox_Val2.BackgroundImage = null;
            this.textBox_Val2.Font = null;
            this.textBox_Val2.Name = "textBox_Val2";
            this.textBox_Val2.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc2
            //
            this.textBox_Desc2.AccessibleDescription = null;
            this.textBox_Desc2.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc2, "textBox_Desc2");
            this.textBox_Desc2.BackgroundImage = null;
            this.textBox_Desc2.Font = null;
            this.textBox_Desc2.Name = "textBox_Desc2";
            //
            // checkBox_Chnl2
            //
            this.checkBox_Chnl2.AccessibleDescription = null;
            this.checkBox_Chnl2.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl2, "checkBox_Chnl2");
            this.checkBox_Chnl2.BackgroundImage = null;
            this.checkBox_Chnl2.Font = null;
            this.checkBox_Chnl2.Name = "checkBox_Chnl2";
            this.checkBox_Chnl2.UseVisualStyleBackColor = true;
            this.checkBox_Chnl2.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb3
            //
            this.label_Symb3.AccessibleDescription = null;
            this.label_Symb3.AccessibleName = null;
            resources.ApplyResources(this.label_Symb3, "label_Symb3");
            this.label_Symb3.Font = null;
            this.label_Symb3.Name = "label_Symb3";
            //
            // textBox_Val3
            //
            this.textBox_Val3.AccessibleDescription = null;
            this.textBox_Val3.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val3, "textBox_Val3");
            this.textBox_Val3.BackgroundImage = null;
            this.textBox_Val3.Font = null;
            this.textBox_Val3.Name = "textBox_Val3";
            this.textBox_Val3.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc3
            //
            this.textBox_Desc3.AccessibleDescription = null;
            this.textBox_Desc3.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc3, "textBox_Desc3");
            this.textBox_Desc3.BackgroundImage = null;
            this.textBox_Desc3.Font = null;
            this.textBox_Desc3.Name = "textBox_Desc3";
            //
            // checkBox_Chnl3
            //
            this.checkBox_Chnl3.AccessibleDescription = null;
            this.checkBox_Chnl3.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl3, "checkBox_Chnl3");
            this.checkBox_Chnl3.BackgroundImage = null;
            this.checkBox_Chnl3.Font = null;
            this.checkBox_Chnl3.Name = "checkBox_Chnl3";
            this.checkBox_Chnl3.UseVisualStyleBackColor = true;
            this.checkBox_Chnl3.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb4
            //
            this.label_Symb4.AccessibleDescription = null;
            this.label_Symb4.AccessibleName = null;
            resources.ApplyResources(this.label_Symb4, "label_Symb4");
            this.label_Symb4.Font = null;
            this.label_Symb4.Name = "label_Symb4";
            //
            // textBox_Val4
            //
            this.textBox_Val4.AccessibleDescription = null;
            this.textBox_Val4.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val4, "textBox_Val4");
            this.textBox_Val4.BackgroundImage = null;
            this.textBox_Val4.Font = null;
            this.textBox_Val4.Name = "textBox_Val4";
            this.textBox_Val4.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc4
            //
            this.textBox_Desc4.AccessibleDescription = null;
            this.textBox_Desc4.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc4, "textBox_Desc4");
            this.textBox_Desc4.BackgroundImage = null;
            this.textBox_Desc4.Font = null;
            this.textBox_Desc4.Name = "textBox_Desc4";
            //
            // checkBox_Chnl4
            //
            this.checkBox_Chnl4.AccessibleDescription = null;
            this.checkBox_Chnl4.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl4, "checkBox_Chnl4");
            this.checkBox_Chnl4.BackgroundImage = null;
            this.checkBox_Chnl4.Font = null;
            this.checkBox_Chnl4.Name = "checkBox_Chnl4";
            this.checkBox_Chnl4.UseVisualStyleBackColor = true;
            this.checkBox_Chnl4.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb5
            //
            this.label_Symb5.AccessibleDescription = null;
            this.label_Symb5.AccessibleName = null;
            resources.ApplyResources(this.label_Symb5, "label_Symb5");
            this.label_Symb5.Font = null;
            this.label_Symb5.Name = "label_Symb5";
            //
            // textBox_Val5
            //
            this.textBox_Val5.AccessibleDescription = null;
            this.textBox_Val5.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val5, "textBox_Val5");
            this.textBox_Val5.BackgroundImage = null;
            this.textBox_Val5.Font = null;
            this.textBox_Val5.Name = "textBox_Val5";
            this.textBox_Val5.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc5
            //
            this.textBox_Desc5.AccessibleDescription = null;
            this.textBox_Desc5.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc5, "textBox_Desc5");
            this.textBox_Desc5.BackgroundImage = null;
            this.textBox_Desc5.Font = null;
            this.textBox_Desc5.Name = "textBox_Desc5";
            //
            // checkBox_Chnl5
            //
            this.checkBox_Chnl5.AccessibleDescription = null;
            this.checkBox_Chnl5.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl5, "checkBox_Chnl5");
            this.checkBox_Chnl5.BackgroundImage = null;
            this.checkBox_Chnl5.Font = null;
            this.checkBox_Chnl5.Name = "checkBox_Chnl5";
            this.checkBox_Chnl5.UseVisualStyleBackColor = true;
            this.checkBox_Chnl5.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb6
            //
            this.label_Symb6.AccessibleDescription = null;
            this.label_Symb6.AccessibleName = null;
            resources.ApplyResources(this.label_Symb6, "label_Symb6");
            this.label_Symb6.Font = null;
            this.label_Symb6.Name = "label_Symb6";
            //
            // textBox_Val6
            //
            this.textBox_Val6.AccessibleDescription = null;
            this.textBox_Val6.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val6, "textBox_Val6");
            this.textBox_Val6.BackgroundImage = null;
            this.textBox_Val6.Font = null;
            this.textBox_Val6.Name = "textBox_Val6";
            this.textBox_Val6.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc6
            //
            this.textBox_Desc6.AccessibleDescription = null;
            this.textBox_Desc6.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc6, "textBox_Desc6");
            this.textBox_Desc6.BackgroundImage = null;
            this.textBox_Desc6.Font = null;
            this.textBox_Desc6.Name = "textBox_Desc6";
            //
            // checkBox_Chnl6
            //
            this.checkBox_Chnl6.AccessibleDescription = null;
            this.checkBox_Chnl6.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl6, "checkBox_Chnl6");
            this.checkBox_Chnl6.BackgroundImage = null;
            this.checkBox_Chnl6.Font = null;
            this.checkBox_Chnl6.Name = "checkBox_Chnl6";
            this.checkBox_Chnl6.UseVisualStyleBackColor = true;
            this.checkBox_Chnl6.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb7
            //
            this.label_Symb7.AccessibleDescription = null;
            this.label_Symb7.AccessibleName = null;
            resources.ApplyResources(this.label_Symb7, "label_Symb7");
            this.label_Symb7.Font = null;
            this.label_Symb7.Name = "label_Symb7";
            //
            // textBox_Val7
            //
            this.textBox_Val7.AccessibleDescription = null;
            this.textBox_Val7.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val7, "textBox_Val7");
            this.textBox_Val7.BackgroundImage = null;
            this.textBox_Val7.Font = null;
            this.textBox_Val7.Name = "textBox_Val7";
            this.textBox_Val7.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc7
            //
            this.textBox_Desc7.AccessibleDescription = null;
            this.textBox_Desc7.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc7, "textBox_Desc7");
            this.textBox_Desc7.BackgroundImage = null;
            this.textBox_Desc7.Font = null;
            this.textBox_Desc7.Name = "textBox_Desc7";
            //
            // checkBox_Chnl7
            //
            this.checkBox_Chnl7.AccessibleDescription = null;
            this.checkBox_Chnl7.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl7, "checkBox_Chnl7");
            this.checkBox_Chnl7.BackgroundImage = null;
            this.checkBox_Chnl7.Font = null;
            this.checkBox_Chnl7.Name = "checkBox_Chnl7";
            this.checkBox_Chnl7.UseVisualStyleBackColor = true;
            this.checkBox_Chnl7.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb8
            //
            this.label_Symb8.AccessibleDescription = null;
            this.label_Symb8.AccessibleName = null;
            resources.ApplyResources(this.label_Symb8, "label_Symb8");
            this.label_Symb8.Font = null;
            this.label_Symb8.Name = "label_Symb8";
            //
            // textBox_Val8
            //
            this.textBox_Val8.AccessibleDescription = null;
            this.textBox_Val8.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val8, "textBox_Val8");
            this.textBox_Val8.BackgroundImage = null;
            this.textBox_Val8.Font = null;
            this.textBox_Val8.Name = "textBox_Val8";
            this.textBox_Val8.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc8
            //
            this.textBox_Desc8.AccessibleDescription = null;
            this.textBox_Desc8.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc8, "textBox_Desc8");
            this.textBox_Desc8.BackgroundImage = null;
            this.textBox_Desc8.Font = null;
            this.textBox_Desc8.Name = "textBox_Desc8";
            //
            // checkBox_Chnl8
            //
            this.checkBox_Chnl8.AccessibleDescription = null;
            this.checkBox_Chnl8.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl8, "checkBox_Chnl8");
            this.checkBox_Chnl8.BackgroundImage = null;
            this.checkBox_Chnl8.Font = null;
            this.checkBox_Chnl8.Name = "checkBox_Chnl8";
            this.checkBox_Chnl8.UseVisualStyleBackColor = true;
            this.checkBox_Chnl8.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb16
            //
            this.label_Symb16.AccessibleDescription = null;
            this.label_Symb16.AccessibleName = null;
            resources.ApplyResources(this.label_Symb16, "label_Symb16");
            this.label_Symb16.Font = null;
            this.label_Symb16.Name = "label_Symb16";
            //
            // textBox_Val16
            //
            this.textBox_Val16.AccessibleDescription = null;
            this.textBox_Val16.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val16, "textBox_Val16");
            this.textBox_Val16.BackgroundImage = null;
            this.textBox_Val16.Font = null;
            this.textBox_Val16.Name = "textBox_Val16";
            this.textBox_Val16.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc16
            //
            this.textBox_Desc16.AccessibleDescription = null;
            this.textBox_Desc16.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc16, "textBox_Desc16");
            this.textBox_Desc16.BackgroundImage = null;
            this.textBox_Desc16.Font = null;
            this.textBox_Desc16.Name = "textBox_Desc16";
            //
            // checkBox_Chnl16
            //
            this.checkBox_Chnl16.AccessibleDescription = null;
            this.checkBox_Chnl16.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl16, "checkBox_Chnl16");
            this.checkBox_Chnl16.BackgroundImage = null;
            this.checkBox_Chnl16.Font = null;
            this.checkBox_Chnl16.Name = "checkBox_Chnl16";
            this.checkBox_Chnl16.UseVisualStyleBackColor = true;
            this.checkBox_Chnl16.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb15
            //
            this.label_Symb15.AccessibleDescription = null;
            this.label_Symb15.AccessibleName = null;
            resources.ApplyResources(this.label_Symb15, "label_Symb15");
            this.label_Symb15.Font = null;
            this.label_Symb15.Name = "label_Symb15";
            //
            // textBox_Val15
            //
            this.textBox_Val15.AccessibleDescription = null;
            this.textBox_Val15.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val15, "textBox_Val15");
            this.textBox_Val15.BackgroundImage = null;
            this.textBox_Val15.Font = null;
            this.textBox_Val15.Name = "textBox_Val15";
            this.textBox_Val15.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc15
            //
            this.textBox_Desc15.AccessibleDescription = null;
            this.textBox_Desc15.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc15, "textBox_Desc15");
            this.textBox_Desc15.BackgroundImage = null;
            this.textBox_Desc15.Font = null;
            this.textBox_Desc15.Name = "textBox_Desc15";
            //
            // checkBox_Chnl15
            //
            this.checkBox_Chnl15.AccessibleDescription = null;
            this.checkBox_Chnl15.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl15, "checkBox_Chnl15");
            this.checkBox_Chnl15.BackgroundImage = null;
            this.checkBox_Chnl15.Font = null;
            this.checkBox_Chnl15.Name = "checkBox_Chnl15";
            this.checkBox_Chnl15.UseVisualStyleBackColor = true;
            this.checkBox_Chnl15.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb14
            //
            this.label_Symb14.AccessibleDescription = null;
            this.label_Symb14.AccessibleName = null;
            resources.ApplyResources(this.label_Symb14, "label_Symb14");
            this.label_Symb14.Font = null;
            this.label_Symb14.Name = "label_Symb14";
            //
            // textBox_Val14
            //
            this.textBox_Val14.AccessibleDescription = null;
            this.textBox_Val14.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val14, "textBox_Val14");
            this.textBox_Val14.BackgroundImage = null;
            this.textBox_Val14.Font = null;
            this.textBox_Val14.Name = "textBox_Val14";
            this.textBox_Val14.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc14
            //
            this.textBox_Desc14.AccessibleDescription = null;
            this.textBox_Desc14.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc14, "textBox_Desc14");
            this.textBox_Desc14.BackgroundImage = null;
            this.textBox_Desc14.Font = null;
            this.textBox_Desc14.Name = "textBox_Desc14";
            //
            // checkBox_Chnl14
            //
            this.checkBox_Chnl14.AccessibleDescription = null;
            this.checkBox_Chnl14.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl14, "checkBox_Chnl14");
            this.checkBox_Chnl14.BackgroundImage = null;
            this.checkBox_Chnl14.Font = null;
            this.checkBox_Chnl14.Name = "checkBox_Chnl14";
            this.checkBox_Chnl14.UseVisualStyleBackColor = true;
            this.checkBox_Chnl14.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb13
            //
            this.label_Symb13.AccessibleDescription = null;
            this.label_Symb13.AccessibleName = null;
            resources.ApplyResources(this.label_Symb13, "label_Symb13");
            this.label_Symb13.Font = null;
            this.label_Symb13.Name = "label_Symb13";
            //
            // textBox_Val13
            //
            this.textBox_Val13.AccessibleDescription = null;
            this.textBox_Val13.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val13, "textBox_Val13");
            this.textBox_Val13.BackgroundImage = null;
            this.textBox_Val13.Font = null;
            this.textBox_Val13.Name = "textBox_Val13";
            this.textBox_Val13.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc13
            //
            this.textBox_Desc13.AccessibleDescription = null;
            this.textBox_Desc13.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc13, "textBox_Desc13");
            this.textBox_Desc13.BackgroundImage = null;
            this.textBox_Desc13.Font = null;
            this.textBox_Desc13.Name = "textBox_Desc13";
            //
            // checkBox_Chnl13
            //
            this.checkBox_Chnl13.AccessibleDescription = null;
            this.checkBox_Chnl13.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl13, "checkBox_Chnl13");
            this.checkBox_Chnl13.BackgroundImage = null;
            this.checkBox_Chnl13.Font = null;
            this.checkBox_Chnl13.Name = "checkBox_Chnl13";
            this.checkBox_Chnl13.UseVisualStyleBackColor = true;
            this.checkBox_Chnl13.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb12
            //
            this.label_Symb12.AccessibleDescription = null;
            this.label_Symb12.AccessibleName = null;
            resources.ApplyResources(this.label_Symb12, "label_Symb12");
            this.label_Symb12.Font = null;
            this.label_Symb12.Name = "label_Symb12";
            //
            // textBox_Val12
            //
            this.textBox_Val12.AccessibleDescription = null;
            this.textBox_Val12.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val12, "textBox_Val12");
            this.textBox_Val12.BackgroundImage = null;
            this.textBox_Val12.Font = null;
            this.textBox_Val12.Name = "textBox_Val12";
            this.textBox_Val12.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc12
            //
            this.textBox_Desc12.AccessibleDescription = null;
            this.textBox_Desc12.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc12, "textBox_Desc12");
            this.textBox_Desc12.BackgroundImage = null;
            this.textBox_Desc12.Font = null;
            this.textBox_Desc12.Name = "textBox_Desc12";
            //
            // checkBox_Chnl12
            //
            this.checkBox_Chnl12.AccessibleDescription = null;
            this.checkBox_Chnl12.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl12, "checkBox_Chnl12");
            this.checkBox_Chnl12.BackgroundImage = null;
            this.checkBox_Chnl12.Font = null;
            this.checkBox_Chnl12.Name = "checkBox_Chnl12";
            this.checkBox_Chnl12.UseVisualStyleBackColor = true;
            this.checkBox_Chnl12.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb11
            //
            this.label_Symb11.AccessibleDescription = null;
            this.label_Symb11.AccessibleName = null;
            resources.ApplyResources(this.label_Symb11, "label_Symb11");
            this.label_Symb11.Font = null;
            this.label_Symb11.Name = "label_Symb11";
            //
            // textBox_Val11
            //
            this.textBox_Val11.AccessibleDescription = null;
            this.textBox_Val11.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val11, "textBox_Val11");
            this.textBox_Val11.BackgroundImage = null;
            this.textBox_Val11.Font = null;
            this.textBox_Val11.Name = "textBox_Val11";
            this.textBox_Val11.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc11
            //
            this.textBox_Desc11.AccessibleDescription = null;
            this.textBox_Desc11.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc11, "textBox_Desc11");
            this.textBox_Desc11.BackgroundImage = null;
            this.textBox_Desc11.Font = null;
            this.textBox_Desc11.Name = "textBox_Desc11";
            //
            // checkBox_Chnl11
            //
            this.checkBox_Chnl11.AccessibleDescription = null;
            this.checkBox_Chnl11.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl11, "checkBox_Chnl11");
            this.checkBox_Chnl11.BackgroundImage = null;
            this.checkBox_Chnl11.Font = null;
            this.checkBox_Chnl11.Name = "checkBox_Chnl11";
            this.checkBox_Chnl11.UseVisualStyleBackColor = true;
            this.checkBox_Chnl11.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb10
            //
            this.label_Symb10.AccessibleDescription = null;
            this.label_Symb10.AccessibleName = null;
            resources.ApplyResources(this.label_Symb10, "label_Symb10");
            this.label_Symb10.Font = null;
            this.label_Symb10.Name = "label_Symb10";
            //
            // textBox_Val10
            //
            this.textBox_Val10.AccessibleDescription = null;
            this.textBox_Val10.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val10, "textBox_Val10");
            this.textBox_Val10.BackgroundImage = null;
            this.textBox_Val10.Font = null;
            this.textBox_Val10.Name = "textBox_Val10";
            this.textBox_Val10.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc10
            //
            this.textBox_Desc10.AccessibleDescription = null;
            this.textBox_Desc10.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc10, "textBox_Desc10");
            this.textBox_Desc10.BackgroundImage = null;
            this.textBox_Desc10.Font = null;
            this.textBox_Desc10.Name = "textBox_Desc10";
            //
            // checkBox_Chnl10
            //
            this.checkBox_Chnl10.AccessibleDescription = null;
            this.checkBox_Chnl10.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl10, "checkBox_Chnl10");
            this.checkBox_Chnl10.BackgroundImage = null;
            this.checkBox_Chnl10.Font = null;
            this.checkBox_Chnl10.Name = "checkBox_Chnl10";
            this.checkBox_Chnl10.UseVisualStyleBackColor = true;
            this.checkBox_Chnl10.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // label_Symb9
            //
            this.label_Symb9.AccessibleDescription = null;
            this.label_Symb9.AccessibleName = null;
            resources.ApplyResources(this.label_Symb9, "label_Symb9");
            this.label_Symb9.Font = null;
            this.label_Symb9.Name = "label_Symb9";
            //
            // textBox_Val9
            //
            this.textBox_Val9.AccessibleDescription = null;
            this.textBox_Val9.AccessibleName = null;
            resources.ApplyResources(this.textBox_Val9, "textBox_Val9");
            this.textBox_Val9.BackgroundImage = null;
            this.textBox_Val9.Font = null;
            this.textBox_Val9.Name = "textBox_Val9";
            this.textBox_Val9.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_ValueValidating);
            //
            // textBox_Desc9
            //
            this.textBox_Desc9.AccessibleDescription = null;
            this.textBox_Desc9.AccessibleName = null;
            resources.ApplyResources(this.textBox_Desc9, "textBox_Desc9");
            this.textBox_Desc9.BackgroundImage = null;
            this.textBox_Desc9.Font = null;
            this.textBox_Desc9.Name = "textBox_Desc9";
            //
            // checkBox_Chnl9
            //
            this.checkBox_Chnl9.AccessibleDescription = null;
            this.checkBox_Chnl9.AccessibleName = null;
            resources.ApplyResources(this.checkBox_Chnl9, "checkBox_Chnl9");
            this.checkBox_Chnl9.BackgroundImage = null;
            this.checkBox_Chnl9.Font = null;
            this.checkBox_Chnl9.Name = "checkBox_Chnl9";
            this.checkBox_Chnl9.UseVisualStyleBackColor = true;
            this.checkBox_Chnl9.CheckedChanged += new System.EventHandler(this.checkBox_Chnl_CheckedChanged);
            //
            // groupBox3
            //
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Font = null;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            //
            // button_Help
            //
            this.button_Help.AccessibleDescription = null;
            this.button_Help.AccessibleName = null;
            resources.ApplyResources(this.button_Help, "button_Help");
            this.button_Help.BackgroundImage = null;
            this.button_Help.Font = null;
            this.button_Help.Name = "button_Help";
            this.button_Help.UseVisualStyleBackColor = true;
            this.button_Help.Click += new System.EventHandler(this.button_Help_Click);
            //
            // button_Cancel
            //
            this.button_Cancel.AccessibleDescription = null;
            this.button_Cancel.AccessibleName = null;
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackgroundImage = null;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Font = null;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            //
            // button_Ok
            //
            this.button_Ok.AccessibleDescription = null;
            this.button_Ok.AccessibleName = null;
            resources.ApplyResources(this.button_Ok, "button_Ok");
            this.button_Ok.BackgroundImage = null;
            this.button_Ok.Font = null;
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.UseVisualStyleBackColor = true;
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            //
            // label_DevStatus
            //
            this.label_DevStatus.AccessibleDescription = null;
            this.label_DevStatus.AccessibleName = null;
            resources.ApplyResources(this.label_DevStatus, "label_DevStatus");
            this.label_DevStatus.Font = null;
            this.label_DevStatus.ForeColor = System.Drawing.Color.Red;
            this.label_DevStatus.Name = "label_DevStatus";
            //
            // k_ValidationDeviceForm
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.label_DevStatus);
            this.Controls.Add(this.button_Help);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.label_Symb16);
            this.Controls.Add(this.textBox_Val16);
            this.Controls.Add(this.textBox_Desc16);
            this.Controls.Add(this.checkBox_Chnl16);
            this.Controls.Add(this.label_Symb15);
            this.Controls.Add(this.textBox_Val15);
            this.Controls.Add(this.textBox_Desc15);
            this.Controls.Add(this.checkBox_Chnl15);
            this.Controls.Add(this.label_Symb14);
            this.Controls.Add(this.textBox_Val14);
            this.Controls.Add(this.textBox_Desc14);
            this.Controls.Add(this.checkBox_Chnl14);
            this.Controls.Add(this.label_Symb13);
            this.Controls.Add(this.textBox_Val13);
            this.Controls.Add(this.textBox_Desc13);
            this.Controls.Add(this.checkBox_Chnl13);
            this.Controls.Add(this.label_Symb12);
            this.Controls.Add(this.textBox_Val12);
            this.Controls.Add(this.textBox_Desc12);
            this.Controls.Add(this.checkBox_Chnl12);
            this.Controls.Add(this.label_Symb11);
            this.Controls.Add(this.textBox_Val11);
            this.Controls.Add(this.textBox_Desc11);
            this.Controls.Add(this.checkBox_Chnl11);
            this.Controls.Add(this.label_Symb10);
            this.Controls.Add(this.textBox_Val10);
            this.Controls.Add(this.textBox_Desc10);
            this.Controls.Add(this.checkBox_Chnl10);
            this.Controls.Add(this.label_Symb9);
            this.Controls.Add(this.textBox_Val9);
            this.Controls.Add(this.textBox_Desc9);
            this.Controls.Add(this.checkBox_Chnl9);
            this.Controls.Add(this.label_Symb8);
            this.Controls.Add(this.textBox_Val8);
            this.Controls.Add(this.textBox_Desc8);
            this.Controls.Add(this.checkBox_Chnl8);
            this.Controls.Add(this.label_Symb7);
            this.Controls.Add(this.textBox_Val7);
            this.Controls.Add(this.textBox_Desc7);
            this.Controls.Add(this.checkBox_Chnl7);
            this.Controls.Add(this.label_Symb6);
            this.Controls.Add(this.textBox_Val6);
            this.Controls.Add(this.textBox_Desc6);
            this.Controls.Add(this.checkBox_Chnl6);
            this.Controls.Add(this.label_Symb5);
            this.Controls.Add(this.textBox_Val5);
            this.Controls.Add(this.textBox_Desc5);
            this.Controls.Add(this.checkBox_Chnl5);
            this.Controls.Add(this.label_Symb4);
            this.Controls.Add(this.textBox_Val4);
            this.Controls.Add(this.textBox_Desc4);
            this.Controls.Add(this.checkBox_Chnl4);
            this.Controls.Add(this.label_Symb3);
            this.Controls.Add(this.textBox_Val3);
            this.Controls.Add(this.textBox_Desc3);
            this.Controls.Add(this.checkBox_Chnl3);
            this.Controls.Add(this.label_Symb2);
            this.Controls.Add(this.textBox_Val2);
            this.Controls.Add(this.textBox_Desc2);
            this.Controls.Add(this.checkBox_Chnl2);
            this.Controls.Add(this.label_Value2);
            this.Controls.Add(this.label_Desc2);
            this.Controls.Add(this.label_Channel2);
            this.Controls.Add(this.label_Symb1);
            this.Controls.Add(this.textBox_Val1);
            this.Controls.Add(this.textBox_Desc1);
            this.Controls.Add(this.checkBox_Chnl1);
            this.Controls.Add(this.label_Value);
            this.Controls.Add(this.label_Desc);
            this.Controls.Add(this.label_Channel);
            this.Controls.Add(this.comboBox_Predefined);
            this.Controls.Add(this.label_Predefined);
            this.Controls.Add(this.label_Config);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.textBox_Version);
            this.Controls.Add(this.label_Version);
            this.Controls.Add(this.textBox_ProdCode);
            this.Controls.Add(this.label_ProdCode);
            this.Controls.Add(this.textBox_SerialNo);
            this.Controls.Add(this.label_SerialNo);
            this.Controls.Add(this.textBox_Manufacturer);
            this.Controls.Add(this.label_Manufacturer);
            this.Controls.Add(this.label_DeviseInfo);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.checkBox_Escrow);
            this.Controls.Add(this.label_Pin);
            this.Controls.Add(this.textBox_PinCode);
            this.Controls.Add(this.button_Test);
            this.Controls.Add(this.textBox_Address);
            this.Controls.Add(this.label_Address);
            this.Controls.Add(this.comboBox_ComPort);
            this.Controls.Add(this.label_Comport);
            this.Controls.Add(this.checkBox_Activate);
            this.Font = null;
            this.Icon = null;
            this.Name = "k_ValidationDeviceForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.k_ValidationDeviceForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.k_ValidationDeviceForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
