/*
 * Wraps one configured ccTalk device as a selectable item. Value gives the device's bus address.
 * ToString gives a localized label with its category, port and address, or an auto-selection label
 * when the address is zero.
 */
using System;
using System.Windows.Forms;
using whCcTalkCommunication;

namespace cct900
{
  public class k_ControlledDevItem
  {
    private Byte mc_PeripheralAddress;
    private Int32 mi_PeripheralPort;
    private whCcTalkCategory me_Category;
    public k_ControlledDevItem(k_cct900Settings.k_DeviceConfig ak_DeviceConfig)
    {
      // A null config or an Unknown category leaves address and port at 0, which makes this the
      // auto-selection entry.
      me_Category = (ak_DeviceConfig != null) ? ak_DeviceConfig.me_Category : whCcTalkCategory.Unknown;
      if ((ak_DeviceConfig != null) && (me_Category != whCcTalkCategory.Unknown))
      {
        mc_PeripheralAddress = ak_DeviceConfig.mc_Address;
        mi_PeripheralPort = ak_DeviceConfig.mi_Port;
      }
    }
    public Byte Value
    {
      get
      {
        return mc_PeripheralAddress;
      }
    }
    public override String ToString()
    {
      // Address 0 marks auto-selection, so category and port are not shown.
      if (mc_PeripheralAddress == 0)
      {
        return k_ResourceManager.RetriveString("IDS_AUTOSELECTION");
      }
      else
      {
        // With port 2 and address 40, this gives the category text followed by " (<port>:2
        // <address>:40)", where both labels come from resources.
        return k_ResourceManager.RetriveString("Category." + me_Category.ToString()) +
            String.Format(" ({0}:{1} {2}:{3})",
                          k_ResourceManager.RetriveString("IDS_PORT"),
                          mi_PeripheralPort,
                          k_ResourceManager.RetriveString("IDS_ADDRESS"),
                          mc_PeripheralAddress);
      }
    }
  }
}
