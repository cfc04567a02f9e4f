/*
 * Builds a list view row from the given column texts and keeps the k_DeviceConfig it came from, so
 * Value returns that settings object for the row.
 */
using System.Windows.Forms;

namespace cct900
{
  public class k_DeviceConfigItem : System.Windows.Forms.ListViewItem
  {
    private k_cct900Settings.k_DeviceConfig mk_DeviceConfig;
    public k_DeviceConfigItem(k_cct900Settings.k_DeviceConfig ak_DeviceConfig, string[] as_Columns)
      : base(as_Columns)
    {
      mk_DeviceConfig = ak_DeviceConfig;
    }

    public k_cct900Settings.k_DeviceConfig Value { get { return mk_DeviceConfig; } }
  }
}
