using System.Windows.Forms;
using whCcTalkCommunication;

namespace cct900
{
  /// <summary>
  /// Base of the device configuration forms: the device being configured, its settings and the
  /// main dialog that opened the form.
  /// </summary>
  public class k_DeviceForm : Form
  {
    protected whCcTalkComm mk_Device;
    protected k_cct900Settings.k_DeviceConfig mk_DeviceConfig;
    protected k_MainConfigDlg mk_MainConfigDlg;
    /// <summary>Set while the form fills its controls, so their change handlers do nothing.</summary>
    protected bool mb_SuspendEvents;

    /// <summary>Sets up the communication object from the stored device settings.</summary>
    protected void InitDevice()
    {
      mk_Device.Port = mk_DeviceConfig.mi_Port;
      mk_Device.Address = mk_DeviceConfig.mc_Address;
      mk_Device.ChecksumType = mk_DeviceConfig.me_ChecksumType;
      mk_Device.EncryptionMode = mk_DeviceConfig.me_EncryptionMode;
      mk_Device.InitPINCode(mk_DeviceConfig.mc_PinCode);
    }
  }
}
