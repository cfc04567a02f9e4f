using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using whCcTalkCommunication;

namespace cct900
{
  /// <summary>
  /// The plug-in's configuration dialog: lists the configured ccTalk devices, adds and removes
  /// them, and opens a device's form (k_ValidationDeviceForm for coin selectors and bill
  /// validators, k_PeripheralDeviceForm for peripherals). The forms change the settings in place.
  /// </summary>
  public class k_MainConfigDlg : Form
  {
    private k_cct900Settings mk_Settings;
    private String ms_Currency;
    private List<k_DeviceForm> mk_OpenForms = new List<k_DeviceForm>();
    private ListView listView_Devices;
    private ComboBox comboBox_Category;
    private Button button_Add;
    private Button button_Configure;
    private Button button_Remove;
    private Button button_Close;

    public k_MainConfigDlg(k_cct900Settings ak_Settings, String as_Currency)
    {
      mk_Settings = ak_Settings;
      ms_Currency = as_Currency;
      InitializeComponent();
      foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in DeviceConfigs)
      {
        listView_Devices.Items.Add(CreateItem(lk_DeviceConfig));
      }
    }

    public k_cct900Settings Settings { get { return mk_Settings; } }

    public List<k_cct900Settings.k_DeviceConfig> DeviceConfigs { get { return mk_Settings.DeviceConfigs; } }

    /// <summary>Adds a device of the category at its default address.</summary>
    public k_cct900Settings.k_DeviceConfig AddDevice(whCcTalkCategory ae_Category)
    {
      k_cct900Settings.k_DeviceConfig lk_DeviceConfig = new k_cct900Settings.k_DeviceConfig();
      lk_DeviceConfig.me_Category = ae_Category;
      lk_DeviceConfig.mc_Address = k_cct900Settings.k_DeviceConfig.DefaultAddress(ae_Category);
      DeviceConfigs.Add(lk_DeviceConfig);
      listView_Devices.Items.Add(CreateItem(lk_DeviceConfig));
      return lk_DeviceConfig;
    }

    /// <summary>Opens the device's form, or brings it to the front when it is open already.</summary>
    public k_DeviceForm OpenDevice(k_cct900Settings.k_DeviceConfig ak_DeviceConfig)
    {
      k_DeviceForm lk_Form = mk_OpenForms.Find(Form => Form.Tag == ak_DeviceConfig);
      if (lk_Form == null)
      {
        if (ak_DeviceConfig.me_Category == whCcTalkCategory.Peripheral)
        {
          lk_Form = new k_PeripheralDeviceForm(this, ak_DeviceConfig);
        }
        else
        {
          lk_Form = new k_ValidationDeviceForm(this, ak_DeviceConfig, ms_Currency, mk_Settings.ms_BasePath);
        }
        lk_Form.Tag = ak_DeviceConfig;
        mk_OpenForms.Add(lk_Form);
        lk_Form.Show(this);
      }
      lk_Form.Activate();
      return lk_Form;
    }

    public void OnDeviceClosed(k_DeviceForm ak_Form)
    {
      mk_OpenForms.Remove(ak_Form);
    }

    /// <summary>Shows the device's changed settings; the plug-in is enabled while any device is.</summary>
    public void UpdateDeviceItem(k_cct900Settings.k_DeviceConfig ak_DeviceConfig)
    {
      foreach (k_DeviceConfigItem lk_Item in listView_Devices.Items)
      {
        if (lk_Item.Value == ak_DeviceConfig)
        {
          listView_Devices.Items[lk_Item.Index] = CreateItem(ak_DeviceConfig);
          break;
        }
      }
      mk_Settings.mb_Enabled = DeviceConfigs.Exists(Config => Config.mb_ConfigEnabled);
    }

    private k_DeviceConfigItem CreateItem(k_cct900Settings.k_DeviceConfig ak_DeviceConfig)
    {
      return new k_DeviceConfigItem(ak_DeviceConfig, new string[] {
        new k_CategoryItem(ak_DeviceConfig.me_Category).ToString(),
        String.Format("Com{0}", ak_DeviceConfig.mi_Port),
        ak_DeviceConfig.mc_Address.ToString(),
        ak_DeviceConfig.ms_ProductCode,
        ak_DeviceConfig.mb_ConfigEnabled.ToString() });
    }

    private k_cct900Settings.k_DeviceConfig SelectedDevice
    {
      get
      {
        return listView_Devices.SelectedItems.Count > 0 ? ((k_DeviceConfigItem)listView_Devices.SelectedItems[0]).Value : null;
      }
    }

    private void button_Add_Click(object sender, EventArgs e)
    {
      AddDevice(((k_CategoryItem)comboBox_Category.SelectedItem).Value);
    }

    private void button_Configure_Click(object sender, EventArgs e)
    {
      if (SelectedDevice != null)
      {
        OpenDevice(SelectedDevice);
      }
    }

    private void button_Remove_Click(object sender, EventArgs e)
    {
      k_cct900Settings.k_DeviceConfig lk_DeviceConfig = SelectedDevice;
      if (lk_DeviceConfig != null && mk_OpenForms.Find(Form => Form.Tag == lk_DeviceConfig) == null)
      {
        DeviceConfigs.Remove(lk_DeviceConfig);
        listView_Devices.Items.Remove(listView_Devices.SelectedItems[0]);
        mk_Settings.mb_Enabled = DeviceConfigs.Exists(Config => Config.mb_ConfigEnabled);
      }
    }

    private void InitializeComponent()
    {
      listView_Devices = new ListView();
      comboBox_Category = new ComboBox();
      button_Add = new Button();
      button_Configure = new Button();
      button_Remove = new Button();
      button_Close = new Button();

      listView_Devices.View = View.Details;
      listView_Devices.FullRowSelect = true;
      listView_Devices.MultiSelect = false;
      listView_Devices.HideSelection = false;
      listView_Devices.Location = new Point(12, 12);
      listView_Devices.Size = new Size(460, 200);
      listView_Devices.Name = "listView_Devices";
      foreach (String ls_Column in new String[] { "Device", "Port", "Address", "Product", "Enabled" })
      {
        listView_Devices.Columns.Add(ls_Column, ls_Column == "Device" ? 140 : 78);
      }
      listView_Devices.DoubleClick += new EventHandler(button_Configure_Click);

      comboBox_Category.DropDownStyle = ComboBoxStyle.DropDownList;
      comboBox_Category.Location = new Point(12, 222);
      comboBox_Category.Size = new Size(180, 21);
      comboBox_Category.Name = "comboBox_Category";
      comboBox_Category.Items.Add(new k_CategoryItem(whCcTalkCategory.CoinAcceptor));
      comboBox_Category.Items.Add(new k_CategoryItem(whCcTalkCategory.BillValidator));
      comboBox_Category.Items.Add(new k_CategoryItem(whCcTalkCategory.NonPaymentPeripheral));
      comboBox_Category.SelectedIndex = 0;

      InitButton(button_Add, "button_Add", "Add", 200, 220, new EventHandler(button_Add_Click));
      InitButton(button_Configure, "button_Configure", "Configure", 284, 220, new EventHandler(button_Configure_Click));
      InitButton(button_Remove, "button_Remove", "Remove", 368, 220, new EventHandler(button_Remove_Click));
      InitButton(button_Close, "button_Close", "OK", 397, 260, null);
      button_Close.DialogResult = DialogResult.OK;

      AcceptButton = button_Close;
      ClientSize = new Size(484, 295);
      Controls.AddRange(new Control[] { listView_Devices, comboBox_Category, button_Add, button_Configure, button_Remove, button_Close });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "k_MainConfigDlg";
      StartPosition = FormStartPosition.CenterParent;
      Text = k_ResourceManager.RetriveString("IDS_DEVICENAME");
    }

    private void InitButton(Button ak_Button, String as_Name, String as_Text, int ai_X, int ai_Y, EventHandler ak_Click)
    {
      ak_Button.Name = as_Name;
      ak_Button.Text = as_Text;
      ak_Button.Location = new Point(ai_X, ai_Y);
      ak_Button.Size = new Size(75, 23);
      if (ak_Click != null)
      {
        ak_Button.Click += ak_Click;
      }
    }
  }
}
