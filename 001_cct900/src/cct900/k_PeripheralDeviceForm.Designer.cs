namespace cct900
{
	partial class k_PeripheralDeviceForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cct900.k_PeripheralDeviceForm));
			this.label_DevStatus = new System.Windows.Forms.Label();
			this.textBox_Version = new System.Windows.Forms.TextBox();
			this.label_Version = new System.Windows.Forms.Label();
			this.textBox_ProdCode = new System.Windows.Forms.TextBox();
			this.label_ProdCode = new System.Windows.Forms.Label();
			this.textBox_SerialNo = new System.Windows.Forms.TextBox();
			this.label_SerialNo = new System.Windows.Forms.Label();
			this.textBox_Manufacturer = new System.Windows.Forms.TextBox();
			this.label_Manufacturer = new System.Windows.Forms.Label();
			this.label_DeviseInfo = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button_Test = new System.Windows.Forms.Button();
			this.textBox_Address = new System.Windows.Forms.TextBox();
			this.label_Address = new System.Windows.Forms.Label();
			this.comboBox_ComPort = new System.Windows.Forms.ComboBox();
			this.label_Comport = new System.Windows.Forms.Label();
			this.checkBox_Activate = new System.Windows.Forms.CheckBox();
			this.label_Config = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.comboBox_Status = new System.Windows.Forms.ComboBox();
			this.label_Status = new System.Windows.Forms.Label();
			this.button_Help = new System.Windows.Forms.Button();
			this.button_Cancel = new System.Windows.Forms.Button();
			this.button_Ok = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.comboBox_ControlledDev = new System.Windows.Forms.ComboBox();
			this.label_ControlDevice = new System.Windows.Forms.Label();
			this.label_Motor = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.checkBox_Escrow = new System.Windows.Forms.CheckBox();
			this.label_Duration = new System.Windows.Forms.Label();
			this.nud_Duration = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Duration)).BeginInit();
			this.SuspendLayout();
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
			// label_Version
			// 
			this.label_Version.AccessibleDescription = null;
			this.label_Version.AccessibleName = null;
			resources.ApplyResources(this.label_Version, "label_Version");
			this.label_Version.Font = null;
			this.label_Version.Name = "label_Version";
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
			// label_ProdCode
			// 
			this.label_ProdCode.AccessibleDescription = null;
			this.label_ProdCode.AccessibleName = null;
			resources.ApplyResources(this.label_ProdCode, "label_ProdCode");
			this.label_ProdCode.Font = null;
			this.label_ProdCode.Name = "label_ProdCode";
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
			// label_SerialNo
			// 
			this.label_SerialNo.AccessibleDescription = null;
			this.label_SerialNo.AccessibleName = null;
			resources.ApplyResources(this.label_SerialNo, "label_SerialNo");
			this.label_SerialNo.Font = null;
			this.label_SerialNo.Name = "label_SerialNo";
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
			// label_Manufacturer
			// 
			this.label_Manufacturer.AccessibleDescription = null;
			this.label_Manufacturer.AccessibleName = null;
			resources.ApplyResources(this.label_Manufacturer, "label_Manufacturer");
			this.label_Manufacturer.Font = null;
			this.label_Manufacturer.Name = "label_Manufacturer";
			// 
			// label_DeviseInfo
			// 
			this.label_DeviseInfo.AccessibleDescription = null;
			this.label_DeviseInfo.AccessibleName = null;
			resources.ApplyResources(this.label_DeviseInfo, "label_DeviseInfo");
			this.label_DeviseInfo.Font = null;
			this.label_DeviseInfo.Name = "label_DeviseInfo";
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
			// button_Test
			// 
			this.button_Test.AccessibleDescription = null;
			this.button_Test.AccessibleName = null;
			resources.ApplyResources(this.button_Test, "button_Test");
			this.button_Test.BackgroundImage = null;
			this.button_Test.Font = null;
			this.button_Test.Name = "button_Test";
			this.button_Test.UseVisualStyleBackColor = true;
			this.button_Test.Click += new System.EventHandler(this.Button_TestClick);
			// 
			// textBox_Address
			// 
			this.textBox_Address.AccessibleDescription = null;
			this.textBox_Address.AccessibleName = null;
			resources.ApplyResources(this.textBox_Address, "textBox_Address");
			this.textBox_Address.BackgroundImage = null;
			this.textBox_Address.Font = null;
			this.textBox_Address.Name = "textBox_Address";
			this.textBox_Address.TextChanged += new System.EventHandler(this.Text_BoxAddressTextChanged);
			this.textBox_Address.Validating += new System.ComponentModel.CancelEventHandler(this.Text_BoxValidating);
			// 
			// label_Address
			// 
			this.label_Address.AccessibleDescription = null;
			this.label_Address.AccessibleName = null;
			resources.ApplyResources(this.label_Address, "label_Address");
			this.label_Address.Font = null;
			this.label_Address.Name = "label_Address";
			// 
			// comboBox_ComPort
			// 
			this.comboBox_ComPort.AccessibleDescription = null;
			this.comboBox_ComPort.AccessibleName = null;
			resources.ApplyResources(this.comboBox_ComPort, "comboBox_ComPort");
			this.comboBox_ComPort.BackgroundImage = null;
			this.comboBox_ComPort.Font = null;
			this.comboBox_ComPort.FormattingEnabled = true;
			this.comboBox_ComPort.Name = "comboBox_ComPort";
			this.comboBox_ComPort.SelectedIndexChanged += new System.EventHandler(this.Combo_BoxComPortSelectedIndexChanged);
			// 
			// label_Comport
			// 
			this.label_Comport.AccessibleDescription = null;
			this.label_Comport.AccessibleName = null;
			resources.ApplyResources(this.label_Comport, "label_Comport");
			this.label_Comport.Font = null;
			this.label_Comport.Name = "label_Comport";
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
			// comboBox_Status
			// 
			this.comboBox_Status.AccessibleDescription = null;
			this.comboBox_Status.AccessibleName = null;
			resources.ApplyResources(this.comboBox_Status, "comboBox_Status");
			this.comboBox_Status.BackgroundImage = null;
			this.comboBox_Status.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_Status.Font = null;
			this.comboBox_Status.FormattingEnabled = true;
			this.comboBox_Status.Name = "comboBox_Status";
			// 
			// label_Status
			// 
			this.label_Status.AccessibleDescription = null;
			this.label_Status.AccessibleName = null;
			resources.ApplyResources(this.label_Status, "label_Status");
			this.label_Status.Font = null;
			this.label_Status.Name = "label_Status";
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
			this.button_Help.Click += new System.EventHandler(this.Button_HelpClick);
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
			this.button_Cancel.Click += new System.EventHandler(this.Button_CancelClick);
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
			this.button_Ok.Click += new System.EventHandler(this.Button_OkClick);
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
			// comboBox_ControlledDev
			// 
			this.comboBox_ControlledDev.AccessibleDescription = null;
			this.comboBox_ControlledDev.AccessibleName = null;
			resources.ApplyResources(this.comboBox_ControlledDev, "comboBox_ControlledDev");
			this.comboBox_ControlledDev.BackgroundImage = null;
			this.comboBox_ControlledDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_ControlledDev.Font = null;
			this.comboBox_ControlledDev.FormattingEnabled = true;
			this.comboBox_ControlledDev.Name = "comboBox_ControlledDev";
			// 
			// label_ControlDevice
			// 
			this.label_ControlDevice.AccessibleDescription = null;
			this.label_ControlDevice.AccessibleName = null;
			resources.ApplyResources(this.label_ControlDevice, "label_ControlDevice");
			this.label_ControlDevice.Font = null;
			this.label_ControlDevice.Name = "label_ControlDevice";
			// 
			// label_Motor
			// 
			this.label_Motor.AccessibleDescription = null;
			this.label_Motor.AccessibleName = null;
			resources.ApplyResources(this.label_Motor, "label_Motor");
			this.label_Motor.Font = null;
			this.label_Motor.Name = "label_Motor";
			// 
			// groupBox4
			// 
			this.groupBox4.AccessibleDescription = null;
			this.groupBox4.AccessibleName = null;
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.BackgroundImage = null;
			this.groupBox4.Font = null;
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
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
			// label_Duration
			// 
			this.label_Duration.AccessibleDescription = null;
			this.label_Duration.AccessibleName = null;
			resources.ApplyResources(this.label_Duration, "label_Duration");
			this.label_Duration.Font = null;
			this.label_Duration.Name = "label_Duration";
			// 
			// nud_Duration
			// 
			this.nud_Duration.AccessibleDescription = null;
			this.nud_Duration.AccessibleName = null;
			resources.ApplyResources(this.nud_Duration, "nud_Duration");
			this.nud_Duration.Font = null;
			this.nud_Duration.Maximum = new decimal(new int[] {
									60,
									0,
									0,
									0});
			this.nud_Duration.Minimum = new decimal(new int[] {
									1,
									0,
									0,
									0});
			this.nud_Duration.Name = "nud_Duration";
			this.nud_Duration.Value = new decimal(new int[] {
									1,
									0,
									0,
									0});
			// 
			// k_PeripheralDeviceForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.button_Cancel;
			this.Controls.Add(this.nud_Duration);
			this.Controls.Add(this.label_Duration);
			this.Controls.Add(this.checkBox_Escrow);
			this.Controls.Add(this.comboBox_ControlledDev);
			this.Controls.Add(this.label_ControlDevice);
			this.Controls.Add(this.label_Motor);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.button_Help);
			this.Controls.Add(this.button_Cancel);
			this.Controls.Add(this.button_Ok);
			this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.comboBox_Status);
			this.Controls.Add(this.label_Status);
			this.Controls.Add(this.label_Config);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label_DevStatus);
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
			this.Controls.Add(this.button_Test);
			this.Controls.Add(this.textBox_Address);
			this.Controls.Add(this.label_Address);
			this.Controls.Add(this.comboBox_ComPort);
			this.Controls.Add(this.label_Comport);
			this.Controls.Add(this.checkBox_Activate);
			this.Font = null;
			this.Icon = null;
			this.Name = "k_PeripheralDeviceForm";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.K_PeripheralDeviceFormFormClosing);
			((System.ComponentModel.ISupportInitialize)(this.nud_Duration)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.Label label_DevStatus;
		private System.Windows.Forms.TextBox textBox_Version;
		private System.Windows.Forms.Label label_Version;
		private System.Windows.Forms.TextBox textBox_ProdCode;
		private System.Windows.Forms.Label label_ProdCode;
		private System.Windows.Forms.TextBox textBox_SerialNo;
		private System.Windows.Forms.Label label_SerialNo;
		private System.Windows.Forms.TextBox textBox_Manufacturer;
		private System.Windows.Forms.Label label_Manufacturer;
		private System.Windows.Forms.Label label_DeviseInfo;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button button_Test;
		private System.Windows.Forms.TextBox textBox_Address;
		private System.Windows.Forms.Label label_Address;
		private System.Windows.Forms.ComboBox comboBox_ComPort;
		private System.Windows.Forms.Label label_Comport;
		private System.Windows.Forms.CheckBox checkBox_Activate;
		private System.Windows.Forms.Label label_Config;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox comboBox_Status;
		private System.Windows.Forms.Label label_Status;
		private System.Windows.Forms.Button button_Help;
		private System.Windows.Forms.Button button_Cancel;
		private System.Windows.Forms.Button button_Ok;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ComboBox comboBox_ControlledDev;
		private System.Windows.Forms.Label label_ControlDevice;
		private System.Windows.Forms.Label label_Motor;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox checkBox_Escrow;
		private System.Windows.Forms.Label label_Duration;
		private System.Windows.Forms.NumericUpDown nud_Duration;
	}
}
