using System;

namespace cct900
{
  /// <summary>A predefined channel configuration of a device model, read from SiteCash\ccTalk.xml.</summary>
  public class r_ConfigSet
  {
    public String ms_ProductCode = "";
    public String ms_ConfigType = "";
    public String ms_ManufacturerID = "";
    /// <summary>The ccTalk category number the preset is for (0: any).</summary>
    public int mi_DeviceType;
    public bool mb_Standard;
    /// <summary>Position in the preset combo box, -1 when not listed.</summary>
    public int mi_Index = -1;
    public k_cct900Settings.k_DeviceConfig.k_CoinOrBill[] mr_CoinSettings = new k_cct900Settings.k_DeviceConfig.k_CoinOrBill[16];

    public override String ToString()
    {
      return ms_ConfigType.Length > 0 ? ms_ProductCode + " " + ms_ConfigType : ms_ProductCode;
    }
  }

  /// <summary>A coin's or note's description and picture, by its retrieval code.</summary>
  public class r_CurrencyDescription
  {
    public String ms_Description = "";
    public String ms_ImageFilename = "";
  }
}
