/*
 * Wraps a whAntiPinSetting as an item that holds the setting and shows its text from resources.
 */
using System;
using System.Windows.Forms;
using whCcTalkCommunication;

namespace cct900
{
  public class k_AntiPinItem
  {
    private whAntiPinSetting me_Setting;
    public k_AntiPinItem(whAntiPinSetting ae_Setting)
    {
      me_Setting = ae_Setting;
    }
    public whAntiPinSetting Value
    {
      get
      {
        return me_Setting;
      }
    }
    public override String ToString()
    {
      // The resource key is "AntiPin." followed by the enum member's name.
      return k_ResourceManager.RetriveString("AntiPin." + me_Setting.ToString());
    }
  }
}
