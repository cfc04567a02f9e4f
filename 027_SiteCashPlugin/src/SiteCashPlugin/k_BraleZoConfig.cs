using System;
using System.Drawing;
using System.Windows.Forms;

namespace SiteCashPlugin
{
	/// <summary>
	/// The plug-in's configuration dialog: merchant account, accepted cards, merchant category,
	/// card verification code, 3-D Secure and API version. OK writes the values into the settings.
	/// </summary>
	public class k_BraleZoConfig : Form
	{
		private k_BraleZoSettings mk_Settings;
		private TextBox textBox_MerchantId = new TextBox();
		private TextBox textBox_ValidationCode = new TextBox();
		private CheckBox checkBox_Amex = new CheckBox();
		private CheckBox checkBox_Visa = new CheckBox();
		private CheckBox checkBox_MasterCard = new CheckBox();
		private CheckBox checkBox_DinersClub = new CheckBox();
		private CheckBox checkBox_DanCard = new CheckBox();
		private CheckBox checkBox_MerchantCategory = new CheckBox();
		private TextBox textBox_MerchantCategory = new TextBox();
		private CheckBox checkBox_CVCode = new CheckBox();
		private CheckBox checkBox_3DSecure = new CheckBox();
		private NumericUpDown numericUpDown_ApiVersion = new NumericUpDown();
		private Button button_Ok = new Button();
		private Button button_Cancel = new Button();
		/// <summary>
		/// mi_Top is the y position of the next row. Rows advance 26 and checks advance 22, so call
		/// order sets screen order. For example, 12 + 4 rows × 26 + 8 checks × 22 = 292, which
		/// places the buttons at 300 and makes the client height 336.
		/// </summary>
		private int mi_Top = 12;

		public k_BraleZoConfig(k_BraleZoSettings ak_Settings)
		{
			mk_Settings = ak_Settings;

			AddRow("Merchant ID", textBox_MerchantId, "textBox_MerchantId", mk_Settings.ms_MerchantId);
			AddRow("Validation code", textBox_ValidationCode, "textBox_ValidationCode", mk_Settings.ms_ValidationCode);
			AddCheck(checkBox_Amex, "checkBox_Amex", "American Express", mk_Settings.mb_Amex);
			AddCheck(checkBox_Visa, "checkBox_Visa", "Visa", mk_Settings.mb_Visa);
			AddCheck(checkBox_MasterCard, "checkBox_MasterCard", "MasterCard", mk_Settings.mb_MasterCard);
			AddCheck(checkBox_DinersClub, "checkBox_DinersClub", "Diners Club", mk_Settings.mb_DinersClub);
			AddCheck(checkBox_DanCard, "checkBox_DanCard", "Dankort", mk_Settings.mb_DanCard);
			AddCheck(checkBox_MerchantCategory, "checkBox_MerchantCategory", "Merchant category", mk_Settings.mb_MerchantCategoryEnabled);
			AddRow("Category", textBox_MerchantCategory, "textBox_MerchantCategory", mk_Settings.ms_MerchantCategory);
			AddCheck(checkBox_CVCode, "checkBox_CVCode", "Card verification code", mk_Settings.mb_CVCodeEnabled);
			AddCheck(checkBox_3DSecure, "checkBox_3DSecure", "3-D Secure", mk_Settings.mb_Enabled3DSecure);
			// Minimum and Maximum must be set before Value, because NumericUpDown throws when
			// Value is outside them.
			numericUpDown_ApiVersion.Minimum = 4;
			numericUpDown_ApiVersion.Maximum = 5;
			// Passing null skips setting Text, so the numeric control gets its value only through
			// Value below.
			AddRow("API version", numericUpDown_ApiVersion, "numericUpDown_ApiVersion", null);
			// A stored version outside 4–5 is clamped instead of throwing. For example, 3 shows as
			// 4 and 6 shows as 5, and OK then saves the clamped value.
			numericUpDown_ApiVersion.Value = Math.Max(4, Math.Min(5, mk_Settings.mi_ApiVersion));

			button_Ok.Name = "button_Ok";
			button_Ok.Text = "OK";
			button_Ok.Location = new Point(136, mi_Top + 8);
			button_Ok.Click += new EventHandler(button_Ok_Click);
			button_Cancel.Name = "button_Cancel";
			button_Cancel.Text = "Cancel";
			button_Cancel.Location = new Point(220, mi_Top + 8);
			// Cancel closes through DialogResult alone and never touches the settings. Only OK
			// writes back.
			button_Cancel.DialogResult = DialogResult.Cancel;
			Controls.Add(button_Ok);
			Controls.Add(button_Cancel);
			// Enter runs the OK handler and Escape acts as Cancel.
			AcceptButton = button_Ok;
			CancelButton = button_Cancel;
			ClientSize = new Size(310, mi_Top + 44);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "k_BraleZoConfig";
			StartPosition = FormStartPosition.CenterParent;
			Text = "BraleZo";
		}

		private void AddRow(string as_Label, Control ak_Control, string as_Name, string as_Text)
		{
			Label lk_Label = new Label();
			lk_Label.Text = as_Label;
			lk_Label.Location = new Point(12, mi_Top + 3);
			lk_Label.Size = new Size(110, 20);
			ak_Control.Name = as_Name;
			if (as_Text != null)
				ak_Control.Text = as_Text;
			ak_Control.Location = new Point(124, mi_Top);
			ak_Control.Size = new Size(172, 20);
			Controls.Add(lk_Label);
			Controls.Add(ak_Control);
			mi_Top += 26;
		}

		private void AddCheck(CheckBox ak_CheckBox, string as_Name, string as_Text, bool ab_Checked)
		{
			ak_CheckBox.Name = as_Name;
			ak_CheckBox.Text = as_Text;
			ak_CheckBox.Checked = ab_Checked;
			ak_CheckBox.Location = new Point(12, mi_Top);
			ak_CheckBox.Size = new Size(284, 20);
			Controls.Add(ak_CheckBox);
			mi_Top += 22;
		}

		/// <summary>
		/// The settings object passed in is changed in place, one field after another, only on OK.
		/// The category text is saved even when its check box is off.
		/// </summary>
		private void button_Ok_Click(object sender, EventArgs e)
		{
			mk_Settings.ms_MerchantId = textBox_MerchantId.Text;
			mk_Settings.ms_ValidationCode = textBox_ValidationCode.Text;
			mk_Settings.mb_Amex = checkBox_Amex.Checked;
			mk_Settings.mb_Visa = checkBox_Visa.Checked;
			mk_Settings.mb_MasterCard = checkBox_MasterCard.Checked;
			mk_Settings.mb_DinersClub = checkBox_DinersClub.Checked;
			mk_Settings.mb_DanCard = checkBox_DanCard.Checked;
			mk_Settings.mb_MerchantCategoryEnabled = checkBox_MerchantCategory.Checked;
			mk_Settings.ms_MerchantCategory = textBox_MerchantCategory.Text;
			mk_Settings.mb_CVCodeEnabled = checkBox_CVCode.Checked;
			mk_Settings.mb_Enabled3DSecure = checkBox_3DSecure.Checked;
			// Value is a decimal, and within the 4–5 range the integer cast keeps the chosen
			// version.
			mk_Settings.mi_ApiVersion = (int)numericUpDown_ApiVersion.Value;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
