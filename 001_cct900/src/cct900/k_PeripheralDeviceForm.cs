/*
 * Provides the settings dialog for one peripheral device entry: it shows the stored configuration,
 * lets the user choose a port and address, and probes the device with Test, then writes everything
 * back on OK. mk_Device holds the live port and address, the controls mirror it, and
 * mb_SuspendEvents keeps change handlers from feeding programmatic updates back into the device.
 * When the form closes it notifies k_MainConfigDlg through OnDeviceClosed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace cct900
{
	public partial class k_PeripheralDeviceForm : k_DeviceForm
	{

        
        public k_PeripheralDeviceForm(k_MainConfigDlg ak_MainConfigDlg, k_cct900Settings.k_DeviceConfig ak_DeviceConfig) 
		{
			
			InitializeComponent();
            // Re-applies every localized property after InitializeComponent, this time through the
            // manager whose resource sets come from NonSatteliteResourceSet, overriding the values
            // the designer loaded.
            NonSatteliteResourceManager resources = new NonSatteliteResourceManager(typeof(k_PeripheralDeviceForm));
            resources.ApplyResources(this, "$this");
            resources.ApplyResoursesRecursive(this);

            mk_DeviceConfig = ak_DeviceConfig;
            mk_MainConfigDlg = ak_MainConfigDlg;



            // For any other category, or a null config, the lists stay empty and no device object
            // is created here.
            if (mk_DeviceConfig != null && mk_DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.Peripheral)
            {
                mk_Device = new whCcTalkCommunication.whPeripheralComm();
                InitDevice();

                for (int liPort = 0; liPort < 32; liPort++)
                {
                    comboBox_ComPort.Items.Add(String.Format("Com{0}", (liPort + 1)));
                }



                comboBox_Status.Items.Clear();
                comboBox_Status.Items.Add(new k_AntiPinItem(whCcTalkCommunication.whAntiPinSetting.Open));
                comboBox_Status.Items.Add(new k_AntiPinItem(whCcTalkCommunication.whAntiPinSetting.Closed));
                comboBox_Status.Items.Add(new k_AntiPinItem(whCcTalkCommunication.whAntiPinSetting.Manufacturer));

                // The first entry wraps null and serves as the default controlled-device choice.
                // It is followed by one entry for each configured Coin device.
                comboBox_ControlledDev.Items.Add(new k_ControlledDevItem(null));

				foreach (k_cct900Settings.k_DeviceConfig lk_config in mk_MainConfigDlg.DeviceConfigs)
				{
					if (lk_config.me_Category == whCcTalkCommunication.whCcTalkCategory.Coin)
					{
						comboBox_ControlledDev.Items.Add( new k_ControlledDevItem( lk_config));
					}
				}

                // Set before filling the controls so the ComPort and Address handlers return early
                // instead of writing into mk_Device.
                mb_SuspendEvents = true;



                checkBox_Activate.Checked = mk_DeviceConfig.mb_ConfigEnabled;
                checkBox_Escrow.Checked = mk_DeviceConfig.mb_EscrowEnabled;
                // Pads to three digits, so an address of 2 is shown as "002".
                textBox_Address.Text = String.Format("{0:d3}", mk_DeviceConfig.mc_Address);
                comboBox_ComPort.SelectedIndex = mk_DeviceConfig.mi_Port - 1;
                textBox_ProdCode.Text = mk_DeviceConfig.ms_ProductCode;
                textBox_Manufacturer.Text = mk_DeviceConfig.ms_Manufacturer;

                if (mk_DeviceConfig.mk_PeripheralSettings == null)
                {
                    comboBox_Status.SelectedIndex=0;
                    comboBox_ControlledDev.SelectedIndex=0;
                    nud_Duration.Value = 1;
                }
                else
                {
                    // A stored value that no entry matches leaves the first entry selected.
                    comboBox_Status.SelectedIndex = 0;
                    SelectAntiPinSettings(mk_DeviceConfig.mk_PeripheralSettings.me_AntiPinSetting);
                    comboBox_ControlledDev.SelectedIndex = 0;
                    SelectControlledDevice(mk_DeviceConfig.mk_PeripheralSettings.mc_PeripheralAddress);
                    nud_Duration.Value = mk_DeviceConfig.mk_PeripheralSettings.mi_EscrowDuration;
                }

                UpdateCtrlStatus();
                mb_SuspendEvents = false;
            }
		}

		/// <summary>
		/// Selects the first item whose value matches and leaves the current selection unchanged if
		/// none matches.
		/// </summary>
		private void SelectAntiPinSettings( whCcTalkCommunication.whAntiPinSetting ar_AntiPinSettings)
		{
			for (int liIndex = 0; liIndex < comboBox_Status.Items.Count; liIndex++)
			{
				if ((comboBox_Status.Items[liIndex] as k_AntiPinItem).Value == ar_AntiPinSettings)
					{comboBox_Status.SelectedIndex = liIndex; return;}
			}

		}
		private void SelectControlledDevice( Byte ac_Address)
		{
			for (int liIndex = 0; liIndex < comboBox_ControlledDev.Items.Count; liIndex++)
			{
				if ((comboBox_ControlledDev.Items[liIndex] as k_ControlledDevItem).Value == ac_Address)
					{comboBox_ControlledDev.SelectedIndex = liIndex; return;}
			}
		}

		/// <summary>
		/// Activation requires a port, an address of at least 1 and a non-empty product code. If
		/// these are missing, the box is also unchecked. Test needs only the port and the address.
		/// </summary>
		private void UpdateCtrlStatus()
		{
			label_DevStatus.Text = "";
			
			Boolean lb_Enabled = true;
			if (mk_Device.Port < 1 || mk_Device.Address < 1 || textBox_ProdCode.Text.Length < 1)
			{
				lb_Enabled = false;
			}
			checkBox_Activate.Checked = checkBox_Activate.Checked && lb_Enabled;
			checkBox_Activate.Enabled = lb_Enabled;
			
			button_Test.Enabled = (mk_Device.Port > 0 && mk_Device.Address > 0);
		}

		void K_PeripheralDeviceFormFormClosing(object sender, FormClosingEventArgs e)
		{
			mk_MainConfigDlg.OnDeviceClosed(this);
		}
		/// <summary>
		/// Copies port, address, checksum, encryption and PIN from the device object, not from the
		/// text boxes. Peripheral settings are created on first save.
		/// </summary>
		void Button_OkClick(object sender, EventArgs e)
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

            if (mk_DeviceConfig.mk_PeripheralSettings == null)
            {
                mk_DeviceConfig.mk_PeripheralSettings = new k_cct900Settings.k_DeviceConfig.k_PeripheralSettings();
            }
            // The constructor gives both lists a selection, so both casts find an item.
            mk_DeviceConfig.mk_PeripheralSettings.me_AntiPinSetting		= (comboBox_Status.SelectedItem as k_AntiPinItem).Value;
            mk_DeviceConfig.mk_PeripheralSettings.mc_PeripheralAddress  = (comboBox_ControlledDev.SelectedItem as k_ControlledDevItem).Value;
            mk_DeviceConfig.mk_PeripheralSettings.mi_EscrowDuration     = (int)nud_Duration.Value;


			
			mk_MainConfigDlg.UpdateDeviceItem( mk_DeviceConfig);
			// Closing raises FormClosing, which also reports the form to the main dialog.
			Close();
		}
		void Button_CancelClick(object sender, EventArgs e)
		{
			Close();
		}
		void Combo_BoxComPortSelectedIndexChanged(object sender, EventArgs e)
		{
			if (mb_SuspendEvents) {return;}
			mk_Device.Port = comboBox_ComPort.SelectedIndex + 1;
		}
		/// <summary>
		/// Byte.Parse rejects empty text, non-digits and values above 255, for example "300". The
		/// exception is swallowed, so the device keeps its previous address.
		/// </summary>
		void Text_BoxAddressTextChanged(object sender, EventArgs e)
		{
			if (mb_SuspendEvents) { return;}
			try
			{
				mk_Device.Address = Byte.Parse(textBox_Address.Text);
				UpdateCtrlStatus();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// This only checks that the text parses as int, so "300" passes here even though the
		/// TextChanged handler cannot store it.
		/// </summary>
		void Text_BoxValidating(object sender, CancelEventArgs e)
		{
			if (mb_SuspendEvents) { return;}
			try
			{
				int.Parse( (sender as TextBox).Text);
			}
			catch (Exception)
			{
				e.Cancel = true;
			}
		}
		void Button_TestClick(object sender, EventArgs e)
		{
			whCcTalkCommunication.whCcTalkErrors lw_Error;
			whCcTalkCommunication.whPeripheralStatus lk_Status = new whCcTalkCommunication.whPeripheralStatus();

			// OpenComm runs synchronously on the UI thread, so the wait cursor shows while it
			// blocks.
			Cursor.Current = Cursors.WaitCursor ; 
			lw_Error = mk_Device.OpenComm();
			Cursor.Current = Cursors.Arrow ;
			
			if (lw_Error != whCcTalkCommunication.whCcTalkErrors.Ok)
			{
				label_DevStatus.Text = k_ccTalkDevice.CommErrorString(mk_Device.LastError);
				mk_Device.CloseComm();
				return;
			}
			
			mk_Device.ResetDevice(100);
			
			// Suspends events so that loading the device's reported address and port into the
			// controls does not trigger the change handlers.
			mb_SuspendEvents = true;
			
			checkBox_Activate.Checked = false;
			textBox_Address.Text  = String.Format("{0:d3}",mk_Device.Address);
			comboBox_ComPort.SelectedIndex = mk_Device.Port-1;
			textBox_ProdCode.Text = mk_Device.ProductCode;
			textBox_Manufacturer.Text = mk_Device.Manufacturer;
			textBox_SerialNo.Text = mk_Device.SerialNumber.ToString();
			textBox_Version.Text = mk_Device.SoftwareRevision;
			
			
			// On a category mismatch the product code is cleared so UpdateCtrlStatus disables
			// Activate, and the message names both categories.
			if (mk_Device.Category != mk_DeviceConfig.me_Category)
			{
				textBox_ProdCode.Text = "";
				UpdateCtrlStatus(); 
				String ls_Cat1 = k_ResourceManager.RetriveString("Category." + mk_Device.Category);
				String ls_Cat2 = k_ResourceManager.RetriveString("Category." + mk_DeviceConfig.me_Category);
				String ls_Msg = k_ResourceManager.RetriveString("IDS_WRONGDEVICE");
				label_DevStatus.Text = String.Format(ls_Msg, ls_Cat1, ls_Cat2);
				mb_SuspendEvents = false;
				mk_Device.CloseComm();
				return;
			}

			// A failed state query only shows the error. The port is still closed and events
			// resumed below.
			if ((mk_Device as whCcTalkCommunication.whPeripheralComm).GetPeripheralState(ref lk_Status) != whCcTalkCommunication.whCcTalkErrors.Ok)
			{
				label_DevStatus.Text = k_ccTalkDevice.CommErrorString(mk_Device.LastError);
			}
			
			mk_Device.CloseComm();
			UpdateCtrlStatus(); 
			mb_SuspendEvents = false;
		}
		
		void Button_HelpClick(object sender, EventArgs e)
		{
			// Opens the help page in a separate browser process, with the page name passed after
			// the help path.
			string ls_HelpUri = mk_MainConfigDlg.Settings.HelpPath + "?cct900.htm";
            Process.Start("iexplore.exe", ls_HelpUri);
		}
	}
}
