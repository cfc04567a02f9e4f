/*
 * Holds the configurations for a set of ccTalk devices and reads and writes them as MSXML DOM
 * nodes. The XML constructor walks every "device" child of the given node, loads each one into a
 * k_DeviceConfig, and marks the settings enabled if any device is enabled. Save appends one
 * indented "device" element per configuration through the static AddNode and AddAttribute helpers,
 * which k_DeviceConfig.Save also uses. Each device keeps scalar fields, an optional peripheral
 * block and up to 16 coin or bill slots, each addressed by a one-based position.
 */
using System;
using MSXML2;
using System.Collections.Generic;
using whCcTalkCommunication;

namespace cct900
{
	/// <summary>
	/// Summary description for k_cct900Settings.
	/// </summary>
	public class k_cct900Settings
	{
		string ms_HelpPath = null;

		private List<k_DeviceConfig> mk_DeviceConfigs;
		public List<k_DeviceConfig> DeviceConfigs
		{
			set
			{
				this.mk_DeviceConfigs = value;
			}
			get
			{
				return mk_DeviceConfigs;
			}
		}

		/// <summary>
		/// Set true only by the XML constructor, when at least one loaded device has its "enabled"
		/// attribute true; Save does not write it.
		/// </summary>
		public bool mb_Enabled;
		public string ms_BasePath;

		public k_cct900Settings(
			String as_BasePath
		)
		{
			this.ms_BasePath = as_BasePath;
			this.mb_Enabled = false;
			this.mk_DeviceConfigs = new List<k_DeviceConfig>();
		}

		public string HelpPath
		{
			get 
			{
				// A null or empty value falls back to a fixed local help address, so assigning an
				// empty string restores the default.
				if (string.IsNullOrEmpty(ms_HelpPath))
					return "http://localhost:8889/Help/en-US/default.htm";
				return ms_HelpPath;
			}
			set 
			{
				ms_HelpPath = value;
			}
		}

		public k_cct900Settings(
			IXMLDOMNode ak_Node,
			String as_BasePath
		) : this(as_BasePath)
		{
			this.mk_DeviceConfigs = new List<k_DeviceConfig>();

			// Any DOM or parse failure ends loading silently. Devices added before the failure
			// stay in the list, and the failing device is dropped because Add runs only after Load
			// returns.
			try
			{
				// load all configurations
				IXMLDOMNodeList lk_DevNL = ak_Node.selectNodes("device");
				// Puts the iterator at the start so the nextNode loop visits every "device" node,
				// ending when nextNode returns null.
				lk_DevNL.reset();
				IXMLDOMNode lk_DevNode = lk_DevNL.nextNode();
				while(lk_DevNode != null)
				{
					k_DeviceConfig lk_DevConfig = new k_DeviceConfig();
					
					lk_DevConfig.Load(lk_DevNode, true);

					if (lk_DevConfig.mb_ConfigEnabled)
						this.mb_Enabled = true;

					this.mk_DeviceConfigs.Add(lk_DevConfig);

					lk_DevNode = lk_DevNL.nextNode();
				}

			}
			catch(Exception)
			{
			}
		}

		protected static IXMLDOMNode AddNode(
			IXMLDOMNode ak_Root,
			String as_Name,
			Object ak_Value,
			int ai_Indent
		)
		{
			IXMLDOMNode lk_Res;

			lk_Res = ak_Root.ownerDocument.createNode((object)DOMNodeType.NODE_TEXT, "", ak_Root.namespaceURI);
			// Builds a newline followed by ai_Indent tabs; for ai_Indent 3, PadRight(4, '\t')
			// turns "\n" into "\n\t\t\t". The text node is placed before the element so the saved
			// XML is indented.
			String ls_Indent = "\n".PadRight(ai_Indent+1, '\t');
			lk_Res.nodeTypedValue = ls_Indent; 
			ak_Root.appendChild(lk_Res);

			lk_Res = ak_Root.ownerDocument.createNode((object)DOMNodeType.NODE_ELEMENT, as_Name, ak_Root.namespaceURI);

			// A null value leaves the element empty, ready for child nodes or attributes.
			if (ak_Value != null)
				lk_Res.nodeTypedValue = ak_Value.ToString(); 

			return ak_Root.appendChild(lk_Res);
		}

		/// <summary>
		/// Creates an attribute in the root's namespace and sets it with setNamedItem, so an
		/// existing attribute of the same name is replaced. Values are written with ToString; a
		/// bool becomes "True" or "False", which bool.Parse in Load accepts.
		/// </summary>
		protected static IXMLDOMNode AddAttribute(
			IXMLDOMNode ak_Root,
			String as_Name,
			Object ak_Value
		)
		{
			IXMLDOMNode lk_Res;

			lk_Res = ak_Root.ownerDocument.createNode((object)
				DOMNodeType.NODE_ATTRIBUTE, as_Name, ak_Root.namespaceURI);
			if (ak_Value != null)
				lk_Res.nodeTypedValue = ak_Value.ToString(); 

			return ak_Root.attributes.setNamedItem(lk_Res);
		}

		public void Save(IXMLDOMNode ak_Root)
		{
			foreach(k_DeviceConfig lk_DevConf in mk_DeviceConfigs)
			{// save all configurations
				// A device that fails to save is skipped (its partly written element removed), and
				// the remaining devices are still written.
				IXMLDOMNode lk_DevNode = null;
				try
				{
					// The assignment inside the call records the element before the device's own
					// Save runs, so the catch can remove a partly written element. The indent text
					// node added before it is left in place. Device elements are indented 3 tabs
					// and their children 4.
					lk_DevConf.Save(lk_DevNode = AddNode(ak_Root, "device", null, 3), 4);
				}
				catch(Exception)
				{
					if (lk_DevNode != null)
						ak_Root.removeChild(lk_DevNode);
				}
			}
		}

		/// <summary>
		/// One device's settings. Load reads them from a "device" element, and Save writes them
		/// back using the same element and attribute names.
		/// </summary>
		public class k_DeviceConfig
		{
			public whCcTalkCategory me_Category;
			public String ms_ProductCode = "";
			public String ms_Manufacturer = "";
			public bool mb_ConfigEnabled;
			public bool mb_EscrowEnabled;
			public int mi_Port;
			public byte mc_Address;
			public double mr_CurrencyMaxValue;
			public whCcTalkChecksumTypes me_ChecksumType;
			public whCcTalkEncryption me_EncryptionMode;
			/// <summary>
			/// Six digits, one byte each; the default is 1 through 6.
			/// </summary>
			public byte[] mc_PinCode;

			public class k_CoinOrBill
			{
				public decimal mr_Value = 0;
				public bool mb_Enabled = false;
				public String ms_Description = "";
				public bool mb_Available = true;
				public String ms_ImageFilename = "";
			}

			/// <summary>
			/// Null means the device had no "coin-bill" children. Otherwise Load makes it 16 slots,
			/// each either null or one k_CoinOrBill.
			/// </summary>
			public k_CoinOrBill[] mk_CoinOrBillSettings = null;

			public class k_PeripheralSettings
			{
				public byte mc_PeripheralAddress = 0;
				public whAntiPinSetting me_AntiPinSetting = whAntiPinSetting.PinEscrowedMessageRequestEveryPoll;
				public int mi_EscrowDuration = 1;
			}

			/// <summary>
			/// Null unless a "peripheral" child was loaded; Save writes the peripheral block only
			/// when this is set.
			/// </summary>
			public k_PeripheralSettings mk_PeripheralSettings;

			public k_DeviceConfig(
				){
				this.mb_ConfigEnabled = false;
				this.mb_EscrowEnabled = false;
				this.mi_Port = 1;
				// Same value that DefaultAddress gives for CoinAcceptor.
				this.mc_Address = 0x02; 
				this.mr_CurrencyMaxValue = 0;
				this.me_ChecksumType = whCcTalkChecksumTypes.SimpleChecksum;
				this.me_EncryptionMode = whCcTalkEncryption.NoEncryption;
				this.mc_PinCode = new byte[] {1, 2, 3, 4, 5, 6};
				this.mk_PeripheralSettings = null;}

			public bool IsPaymentDevice()
			{
				// True only for a coin acceptor or bill validator that also has a slot array.
				return
					this.mk_CoinOrBillSettings != null && 
					(this.me_Category == whCcTalkCategory.CoinAcceptor||
					this.me_Category == whCcTalkCategory.BillValidator);
			}

			public static byte DefaultAddress(whCcTalkCategory ae_Category)
			{
				switch (ae_Category)
				{
					case whCcTalkCategory.CoinAcceptor:
						return 0x02;
					case whCcTalkCategory.BillValidator:
						return 0x28;
					case whCcTalkCategory.NonPaymentPeripheral:
						return 0x50;
					default:
						// Every other category gets address 0.
						return 0x00;
				}
			}

			public static byte[] StrPinCode2ByteArray(
				String as_Text
			)
			{
				// Each character must be one digit, so "123456" gives {1,2,3,4,5,6}. A wrong
				// length returns the default, and a non-digit such as "12a456" makes byte.Parse
				// throw, which resets the whole result to the default instead of keeping the
				// digits already parsed.
				byte[] lc_Res = new byte[] {1, 2, 3, 4, 5, 6};

				if (as_Text.Length != 6) // no point if length is ivalid
					return lc_Res;

				try
				{
					for (int i=0; i<6; i++)
						lc_Res[i] = byte.Parse(as_Text.Substring(i, 1));
				}
				catch
				{
					lc_Res = new byte[] {1, 2, 3, 4, 5, 6};
				}
				return lc_Res;
			}

			public static String ByteArray2StrPinCode(
				byte[] ac_PinCode
			)
			{
				String ls_Ret = "";

				// Appends each byte's decimal text, so {1,2,3} gives "123". The result reads back
				// through StrPinCode2ByteArray only when every byte is 0 to 9.
				foreach(byte lc_Digit in ac_PinCode)
					ls_Ret += lc_Digit.ToString();

				return ls_Ret;
			}

			public static decimal Double2Currency(double ad_Val)
			{
				decimal ld_Res;
				// Scales by 10000; for example, 1.25 becomes 12500.
				ld_Res = (decimal) (ad_Val * 10000.0);
				return ld_Res;

			}

			public void Load(
				IXMLDOMNode ak_DevNode,
				bool ab_LoadAttributes)
			{
				String ls_Val;
				int li_Idx;

				// Attributes are read only when ab_LoadAttributes is set. Child elements are
				// always read. Any parse failure throws to the caller, and fields set before it
				// keep their new values.
				if (ab_LoadAttributes)
				{// load attributes
					for(li_Idx = 0; li_Idx < ak_DevNode.attributes.length; li_Idx++)
					{
						IXMLDOMNode lk_Attr = ak_DevNode.attributes[li_Idx];
						ls_Val = lk_Attr.nodeTypedValue.ToString();
						switch(lk_Attr.nodeName)
						{
							case "enabled":
								this.mb_ConfigEnabled = bool.Parse(ls_Val);
								break;

							case "escrow-enabled":
								this.mb_EscrowEnabled = bool.Parse(ls_Val);
								break;
						}
					}
				}

				// load child nodes
				this.mk_CoinOrBillSettings = new k_CoinOrBill[16];
				// Stays false if no "coin-bill" child appears, and the 16-slot array is then
				// replaced by null at the end.
				bool lb_CoinOrBillFound = false;
				IXMLDOMNode lk_DevChild;
				for(lk_DevChild = ak_DevNode.firstChild; 
					lk_DevChild != null;
					lk_DevChild = lk_DevChild.nextSibling)
				{
					ls_Val = lk_DevChild.nodeTypedValue.ToString();
					// Whitespace text nodes written by AddNode are named "#text" and match no
					// case, as do unknown element names.
					switch(lk_DevChild.nodeName)
					{
						case "category":
							this.me_Category = (whCcTalkCategory) int.Parse(ls_Val);
							break;

						case "product-code":
							this.ms_ProductCode = ls_Val;
							break;
							
						case "comport":
							this.mi_Port = int.Parse(ls_Val);
							break;

						case "deviceaddress":
							this.mc_Address = byte.Parse(ls_Val);
							break;

						case "checksum-type":
							this.me_ChecksumType = (whCcTalkChecksumTypes) int.Parse(ls_Val);
							break;

						case "encryption-mode":
							this.me_EncryptionMode = (whCcTalkEncryption) int.Parse(ls_Val);
							break;

						case "pin-code":
							this.mc_PinCode = StrPinCode2ByteArray(ls_Val);
							break;

						case "coin-bill":
							// Set even if no valid position follows, so the array can stay
							// non-null with every slot empty.
							lb_CoinOrBillFound = true;
							k_CoinOrBill lk_CoinOrBill = new k_CoinOrBill();
							for(int li_CoinAttribs = 0; li_CoinAttribs < lk_DevChild.attributes.length; li_CoinAttribs++)
							{
								IXMLDOMNode lk_Attr = lk_DevChild.attributes[li_CoinAttribs];
								ls_Val = lk_Attr.nodeTypedValue.ToString();
								// Reset on each attribute, so the store below runs only in the
								// iteration that reads "position". Attributes read after it still
								// change the same stored object. position="3" fills index 2. Zero
								// or negative positions are ignored, and a position above 16
								// throws, which ends Load.
								int li_Position = -1;
								switch(lk_Attr.nodeName)
								{
									case "position":
										li_Position = int.Parse(ls_Val);
										break;
									case "enabled":
										lk_CoinOrBill.mb_Enabled = 
											bool.Parse(ls_Val);
										break;
									case "desc":
										lk_CoinOrBill.ms_Description = ls_Val;
										break;
									case "value":
										lk_CoinOrBill.mr_Value = decimal.Parse(ls_Val);
										break;
									case "image":
										lk_CoinOrBill.ms_ImageFilename = ls_Val;
										break;
								}
								if (li_Position > 0)
									this.mk_CoinOrBillSettings[li_Position - 1] = lk_CoinOrBill;
							}
							break;

						case "peripheral":
							// Each "peripheral" child replaces any earlier one. Attributes it
							// lacks keep the defaults of the new object.
							this.mk_PeripheralSettings = new k_PeripheralSettings();
							for(int li_PeriAttribs = 0; li_PeriAttribs < lk_DevChild.attributes.length; li_PeriAttribs++)
							{
								IXMLDOMNode lk_Attr = lk_DevChild.attributes[li_PeriAttribs];
								ls_Val = lk_Attr.nodeTypedValue.ToString();
								switch(lk_Attr.nodeName)
								{
									case "peripheral-address":
										this.mk_PeripheralSettings.mc_PeripheralAddress = byte.Parse(ls_Val);
										break;
									case "anti-pin":
										this.mk_PeripheralSettings.me_AntiPinSetting = 
											(whAntiPinSetting) int.Parse(ls_Val);
										break;
									case "escrow-duration":
										this.mk_PeripheralSettings.mi_EscrowDuration =
											int.Parse(ls_Val);
										break;
								}
							}
							break;
					}
				}

				if (!lb_CoinOrBillFound)
					this.mk_CoinOrBillSettings = null;
			}

			public void Save(
				IXMLDOMNode ak_DevNode,
				int ai_Indent
			)
			{// save config data
				// Attributes are written first, then child elements in a fixed order, each
				// preceded by its indent. Load matches elements by name, so it does not depend on
				// this order. ms_Manufacturer and mr_CurrencyMaxValue are neither written nor read
				// here.
				k_cct900Settings.AddAttribute(ak_DevNode, "enabled", mb_ConfigEnabled);
				k_cct900Settings.AddAttribute(ak_DevNode, "escrow-enabled", mb_EscrowEnabled);
				k_cct900Settings.AddNode(ak_DevNode, "category", (int) me_Category, ai_Indent);
				k_cct900Settings.AddNode(ak_DevNode, "product-code", ms_ProductCode, ai_Indent);
				k_cct900Settings.AddNode(ak_DevNode, "comport", mi_Port, ai_Indent);
				k_cct900Settings.AddNode(ak_DevNode, "deviceaddress", mc_Address, ai_Indent);
				k_cct900Settings.AddNode(ak_DevNode, "checksum-type", (int) me_ChecksumType, ai_Indent);
				k_cct900Settings.AddNode(ak_DevNode, "encryption-mode", (int) me_EncryptionMode, ai_Indent);
				// Written as a digit string, which StrPinCode2ByteArray parses back on Load.
				k_cct900Settings.AddNode(ak_DevNode, "pin-code", ByteArray2StrPinCode(mc_PinCode), ai_Indent);
				if (mk_PeripheralSettings != null)
				{
					IXMLDOMNode lk_PeriNode = k_cct900Settings.AddNode(ak_DevNode, "peripheral", null, ai_Indent);
					k_cct900Settings.AddAttribute(lk_PeriNode, "peripheral-address", mk_PeripheralSettings.mc_PeripheralAddress);
					k_cct900Settings.AddAttribute(lk_PeriNode, "anti-pin", (int) mk_PeripheralSettings.me_AntiPinSetting);
					k_cct900Settings.AddAttribute(lk_PeriNode, "escrow-duration", mk_PeripheralSettings.mi_EscrowDuration);
				}

				// add coin/ bill configuration
				if (this.mk_CoinOrBillSettings == null)
					return;

				// Writes each of the 16 slots that is set; empty slots are not written.
				for(int li_Idx = 0; li_Idx < 16; li_Idx++)
				{
					if (this.mk_CoinOrBillSettings[li_Idx] == null)
						continue;
					IXMLDOMNode lk_CoinOrBillNode = k_cct900Settings.AddNode(ak_DevNode, "coin-bill", null, ai_Indent);
					// Written one-based so that Load's li_Position - 1 puts each slot back at the
					// same index.
					k_cct900Settings.AddAttribute(lk_CoinOrBillNode, "position", li_Idx + 1);
					k_cct900Settings.AddAttribute(lk_CoinOrBillNode, "enabled", this.mk_CoinOrBillSettings[li_Idx].mb_Enabled);
					k_cct900Settings.AddAttribute(lk_CoinOrBillNode, "desc", this.mk_CoinOrBillSettings[li_Idx].ms_Description);
					k_cct900Settings.AddAttribute(lk_CoinOrBillNode, "value", this.mk_CoinOrBillSettings[li_Idx].mr_Value);
					k_cct900Settings.AddAttribute(lk_CoinOrBillNode, "image", this.mk_CoinOrBillSettings[li_Idx].ms_ImageFilename);
				}
			}
		}
	}
}
