/*
 * Presents a set of ccTalk coin acceptors, bill validators and peripherals to a COM host as one
 * cash device with escrow support. Init builds one k_ccTalkDevice per enabled device config and
 * hooks its accept, reject, escrow and message callbacks to this object. Activate starts a
 * background thread that applies pending pause changes and queued escrow commands, then
 * (re)initialises closed devices and polls open ones on every pass. The callbacks funnel into
 * NotifyAction, which keeps the shared escrow list and raises OnInpayment or OnEscrowed with
 * channel values divided by 10000. Host calls such as AcceptAll, RejectAll and PauseDevice only
 * record requests under lock(this), and the thread acts on them on its next pass. Deactivate stops
 * the thread, and ShutDown also closes the devices, unhooks the callbacks and releases the log
 * file.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Win32;
using MSXML2;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace cct900
{

  /// <summary>
  /// Implements several generations of the host and ccTalk interfaces, so one instance answers
  /// whichever of them the host asks for.
  /// </summary>
  [Guid("E917DE15-30C0-4813-97EB-1B576823CCCB")]
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [ComSourceInterfaces(typeof(DeviceBaseLib._ISiteCashMonetaryDeviceEvents), typeof(DeviceBaseLib._ISiteCashEscrowDeviceEvents))]
  public class k_cct900 : 
    DeviceBaseLib.ISiteCashDevice3, 
    DeviceBaseLib.ISiteCashDevice2, 
    DeviceBaseLib.ISiteCashDevice, 
    DeviceBaseLib.ISiteCashMonetaryDevice, 
    DeviceBaseLib.ISiteCashEscrowDevice, 
    DeviceBaseLib.ISiteCashDeviceDataXML, 
    DeviceBaseLib.ISiteCashDeviceData, 
    ccTalkLib.ICCTalkDevice4, 
    ccTalkLib.ICCTalkDevice3, 
    ccTalkLib.ICCTalkDevice2, 
    ccTalkLib.ICCTalkDevice
  {
    /// <summary>
    /// Used only by the constructor, and only on Windows versions whose major version is below 6.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern Int32 GetThreadLocale();
    /// <summary>
    /// Same category id that RegisterFunction and UnregisterFunction write literally into the
    /// class's registry key.
    /// </summary>
    private const string CATID_SiteCashDevice = "{58235a6e-3564-11d4-2293-00a0cc20d58c}";

    /// <summary>
    /// Replaced as a whole by Load and LoadDefaultSettings, which both carry the current base path
    /// over into the new object.
    /// </summary>
    private k_cct900Settings mk_Settings;
    private Icon mk_DeviceIcon;
    /// <summary>
    /// Written by the poll thread through SetErrorCode and read by the host through ErrorCode; each
    /// pass that is not paused resets it to NoError first.
    /// </summary>
    private k_SiteCashErrors.e_Error me_LastErrorCode;
    /// <summary>
    /// Requested pause state; CheckPaused may flip it back when a device refuses the change.
    /// </summary>
    private bool mb_Paused;
    /// <summary>
    /// Set by the PauseDevice setter and cleared by CheckPaused once the change has been pushed to
    /// the devices.
    /// </summary>
    private bool mb_PausedPending;
    private GarmeVanRuntimeLib.ILogfile2 mk_LogFile;
    /// <summary>
    /// Non-null exactly while a poll thread is considered running; Active and the PauseDevice
    /// setter test this.
    /// </summary>
    private Thread mk_Thread;
    /// <summary>
    /// Signalled by Abort to end the wait at the top of RunProc, so the thread leaves its loop.
    /// </summary>
    private AutoResetEvent mk_StoppingEvent;
    /// <summary>
    /// Items currently held in escrow; each records its channel index and the device that holds it.
    /// Coins and notes share this list.
    /// </summary>
    private List<k_EscrowItem> mk_EscrowList;
    /// <summary>
    /// Commands queued by AcceptAll and RejectAll; RunProc takes only the first entry and clears
    /// the rest.
    /// </summary>
    private List<e_EscrowAction> mk_EscrowCommanList;
    /// <summary>
    /// Built by Init; iterated by RunProc, CheckPaused and ShutDown.
    /// </summary>
    private List<k_ccTalkDevice> mk_ccTalkDeviceList;
    /// <summary>
    /// Milliseconds RunProc waits between passes.
    /// </summary>
    private int mi_PollInterval = 200;

    [ComRegisterFunction]
    public static void RegisterFunction(Type t)
    {
      // Creates the empty category subkey under the class's CLSID key; the registry call runs
      // during COM registration and the returned key is not kept.
      RegistryKey CLSIDKey = Registry.ClassesRoot.CreateSubKey(
          "CLSID\\{" + t.GUID.ToString().ToUpper() + "}\\Implemented Categories\\{58235a6e-3564-11d4-2293-00a0cc20d58c}");
    }
    [ComUnregisterFunction]
    public static void UnregisterFunction(Type t)
    {
      // Removes the same subkey that RegisterFunction created.
      Registry.ClassesRoot.DeleteSubKey("CLSID\\{" + t.GUID.ToString().ToUpper() +
        "}\\Implemented Categories\\{58235a6e-3564-11d4-2293-00a0cc20d58c}");
    }

    public k_cct900()
    {
      //set current culture/ui only because I use GetString in many places
      try 
      {
        // Any failure here, such as an LCID the runtime rejects, is swallowed and the default UI
        // culture stays in place.
        if (Environment.OSVersion.Version.Major < 6)
        {
          Thread.CurrentThread.CurrentUICulture = new CultureInfo(GetThreadLocale());
        }
      }
      catch (Exception) { }

      // An empty base path until the host sets BasePath.
      mk_Settings = new k_cct900Settings("");
      mk_EscrowList = new List<k_EscrowItem>();
      mk_EscrowCommanList = new List<e_EscrowAction>();
    }

    public delegate void OnInpaymentHandler(decimal amount);
    public delegate void OnEscrowedHandler(decimal amount);

    public event k_cct900.OnInpaymentHandler OnInpayment;
    public event k_cct900.OnEscrowedHandler OnEscrowed;

    /// <summary>
    /// Prefix for HtmlDialogSnippet's path; kept across Load and LoadDefaultSettings.
    /// </summary>
    public string BasePath
    {
      get
      {
        return mk_Settings.ms_BasePath;
      }
      set
      {
        mk_Settings.ms_BasePath = value;
      }
    }

    public bool Enabled
    {
      get
      {
        return mk_Settings.mb_Enabled;
      }
      set
      {
        mk_Settings.mb_Enabled = value;
      }
    }

    public void LoadDefaultSettings()
    {
      // Resets every setting to its default except the base path.
      mk_Settings = new k_cct900Settings(mk_Settings.ms_BasePath);
    }

    public void Load(object /*IXMLDOMNode*/ ak_XMLDOMNode_)
    {
      // The cast throws InvalidCastException if the host passes anything other than an
      // IXMLDOMNode.
      MSXML2.IXMLDOMNode ak_XMLDOMNode = (MSXML2.IXMLDOMNode)ak_XMLDOMNode_;
      mk_Settings = new k_cct900Settings(ak_XMLDOMNode, mk_Settings.ms_BasePath);
    }

    public void Save(object /*IXMLDOMNode*/ ak_XMLDOMNode_)
    {
      MSXML2.IXMLDOMNode ak_XMLDOMNode = (MSXML2.IXMLDOMNode)ak_XMLDOMNode_;
      mk_Settings.Save(ak_XMLDOMNode);
    }

    public bool Active
    {
      get
      {
        return mk_Thread != null;
      }
    }

    /*===================================================================
     Property:	DeviceIcon
     Purpose:	Find Icon for device type if not supplied by hosting 
     extension.
    ===================================================================*/
    public int DeviceIcon
    {
      get
      {
        // Loaded lazily and cached; if the lookup yields null, 0 is returned and the lookup is
        // tried again on the next read.
        if (mk_DeviceIcon == null)
        {
          mk_DeviceIcon = k_ResourceManager.RetriveIcon("ccTalk");
        }
        // Hands the host the raw icon handle as an int; the Icon stays owned by this object.
        return (mk_DeviceIcon == null) ? 0 : mk_DeviceIcon.Handle.ToInt32();
      }
    }

    public string DeviceName
    {
      get
      {
        return k_ResourceManager.RetriveString("IDS_DEVICENAME");
      }
    }

    public int DeviceType
    {
      get
      {
        return 18;
      }
    }

    public int ErrorCode
    {
      get
      {
        return (int)me_LastErrorCode;
      }
    }

    public object ExternalDispatch
    {
      get
      {
        return (object)this;
      }
    }

    public string HtmlDialogSnippet
    {
      get
      {
        // Built by plain concatenation, so BasePath must end with a separator: "C:\App\" gives
        // "C:\App\SiteCash\html\cct900dlg.hsn".
        string s_SnippetPath = mk_Settings.ms_BasePath + "SiteCash\\html\\cct900dlg.hsn";
        // Fallback markup returned when reading fails for any reason, including a missing file.
        string s_html = "<b>config error: file '" + s_SnippetPath + "' not found!</b>";
        try
        {
          using (StreamReader sr = new StreamReader(s_SnippetPath))
          {
            s_html = sr.ReadToEnd(); // read all the text in
          }
        }
        catch (Exception) { };
        return s_html;
      }
    }

    public bool MayDisplayUI
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    public string ScriptDeviceName
    {
      get
      {
        return "cct900";
      }
    }

    /// <summary>
    /// Not supported: the getter throws a Win32Exception with a fixed error code. The later members
    /// that throw the same code behave the same way.
    /// </summary>
    public object SessionSettings
    {
      get
      {
        throw new Win32Exception(-2147467263, string.Empty);
      }
    }

    /// <summary>
    /// Clears the pause state, then starts the poll thread unless one is already running. Without a
    /// prior Init the device list is empty and the thread polls nothing.
    /// </summary>
    public void Activate()
    {
      if ((mk_ccTalkDeviceList == null))
      {
        mk_ccTalkDeviceList = new List<k_ccTalkDevice>();
      }
      mb_Paused = false;
      if ((mk_Thread != null) || (mk_ccTalkDeviceList == null))
      {
        return;
      }

      // A fresh unsignalled event makes sure a Set left over from an earlier Abort cannot end the
      // new thread at once.
      mk_StoppingEvent = new AutoResetEvent(false);
      if ((mk_Thread == null))
      {
        mk_Thread = new Thread(new ThreadStart(RunProc));
        mk_Thread.Name = "cct900Thread";
        mk_Thread.Start();
      }
    }

    public void Deactivate()
    {
      // Gives the thread 500 ms to finish after it is signalled before it is aborted.
      Abort(500);
      mb_Paused = false;
    }

    /// <summary>
    /// Rebuilds the device list from the enabled configs and sets no thread running. Call it before
    /// Activate so there are devices to poll.
    /// </summary>
    public void Init
      (
      [MarshalAs(UnmanagedType.IUnknown)] object pHostingAccount,
      [MarshalAs(UnmanagedType.IUnknown)] object pLogfile,
      int hMainWnd
      )
    {
      DateTime ldt_Now = DateTime.Now;
      mk_LogFile = pLogfile as GarmeVanRuntimeLib.ILogfile2;
      mk_ccTalkDeviceList = new List<k_ccTalkDevice>();
      k_ccTalkDevice lk_ccTalkDevice;
      foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in mk_Settings.DeviceConfigs)
      {
        if (lk_DeviceConfig.mb_ConfigEnabled)
        {
          lk_ccTalkDevice = null;
          switch (lk_DeviceConfig.me_Category)
          {
            case whCcTalkCommunication.whCcTalkCategory.BillValidator:
              lk_ccTalkDevice = new k_ccTalkBillValidator(lk_DeviceConfig);
              lk_ccTalkDevice.NotifyNoteAccepted += new NotifyNoteAcceptedDelegate(NotifyNoteAccepted);
              lk_ccTalkDevice.NotifyNoteRejected += new NotifyNoteRejectedDelegate(NotifyNoteRejected);
              // Note escrow callbacks are hooked only when the config enables escrow, while coin
              // acceptors always get their escrow callback; ShutDown mirrors this when it unhooks.
              if (lk_DeviceConfig.mb_EscrowEnabled)
              {
                lk_ccTalkDevice.NotifyNoteEscrowed += new NotifyNoteEscrowedDelegate(NotifyNoteEscrowed);
              }
              break;
            case whCcTalkCommunication.whCcTalkCategory.CoinAcceptor:
              lk_ccTalkDevice = new k_ccTalkCoinSelector(lk_DeviceConfig);
              lk_ccTalkDevice.NotifyCoinAccepted += new NotifyCoinAcceptedDelegate(NotifyCoinAccepted);
              lk_ccTalkDevice.NotifyCoinRejected += new NotifyCoinRejectedDelegate(NotifyCoinRejected);
              lk_ccTalkDevice.NotifyCoinEscrowed += new NotifyCoinEscrowedDelegate(NotifyCoinEscrowed);
              break;
            // Datakey peripherals get no credit callbacks, only the message callback below; a
            // category outside this switch yields no device and is skipped.
            case whCcTalkCommunication.whCcTalkCategory.Datakey:
              lk_ccTalkDevice = new k_ccTalkPeripheral(lk_DeviceConfig);
              break;
          }
          if ((lk_ccTalkDevice != null))
          {
            // Due immediately, so the first pass of RunProc initialises the device.
            lk_ccTalkDevice.NextInitTime = ldt_Now;
            lk_ccTalkDevice.NotifyMessage += new NotifyMessageDelegate(Report);
            mk_ccTalkDeviceList.Add(lk_ccTalkDevice);
          }
        }
      }
    }

    public void LogoffButtonPressed()
    {
      // no logoff support yet (not available in winGarmeVan)
    }

    /// <summary>
    /// Host-driven polling is not supported; polling is done by the object's own thread instead.
    /// </summary>
    public void Poll(DateTime CurDateTime)
    {
      throw new Win32Exception(-2147467263, string.Empty);
    }

    public void ShowConfigDialog
      (
      int/*HWND*/ ah_ParentWnd,
      string as_Currency,
      int ai_Digits,
      int ai_SymPlacement,
      [MarshalAs(UnmanagedType.IUnknown)] object av_SiteCash_
      )
    {
      PluginBaseLib.IPluginBase2 ak_PluginBase = av_SiteCash_ as PluginBaseLib.IPluginBase2;
      if (ak_PluginBase != null)
      { //note: this may accimentelly retrieve an en-us string instead of de or fr
        //      currently we assume that help ressource is available for the current
        //      system culture
        try
        {
          // Any failure leaves HelpPath unchanged and the dialog still opens.
          mk_Settings.HelpPath = ak_PluginBase.GetUIResource("Help",
            CultureInfo.GetCultureInfo("en-US").LCID);
        }
        catch (Exception) { }
      }
      // The modal dialog works directly on mk_Settings, parented to the host window through the
      // handle wrapper.
      k_MainConfigDlg ldlg_Config = new k_MainConfigDlg(mk_Settings, as_Currency);
      ldlg_Config.ShowDialog(new k_HandleWrapper(new IntPtr(ah_ParentWnd)));
      DialogResult ldlgRes = ldlg_Config.DialogResult;
    }

    public void ShowConfigDialog2(int hParentWnd, [MarshalAs(UnmanagedType.IUnknown)] object ak_CurrencyFormatter_, [MarshalAs(UnmanagedType.IUnknown)] object ak_SiteCash_)
    {
      // not available via ISiteCashDevice2
      ShowConfigDialog(hParentWnd, "Eur", 2, 0, ak_SiteCash_);
    }

    public void ShowConfigDialog3(int hParentWnd,
      string sISOcode,
      string sCurrency,
      int iDigits,
      int iSymPlacement,
      [MarshalAs(UnmanagedType.IUnknown)] object av_SiteCash_)
    {
      ShowConfigDialog(hParentWnd, sCurrency, iDigits, iSymPlacement, av_SiteCash_);
    }

    public void ShutDown()
    {
      // Stops the poll thread first, so no pass runs while the devices are being closed.
      Deactivate();
      foreach (k_ccTalkDevice lk_ccTalkDevice in mk_ccTalkDeviceList)
      {
        lk_ccTalkDevice.Exit();
        switch (lk_ccTalkDevice.DeviceConfig.me_Category)
        {
          case whCcTalkCommunication.whCcTalkCategory.BillValidator:
            // Removing a new delegate works because delegates with the same target and method
            // compare equal, so this detaches exactly the handler Init attached.
            lk_ccTalkDevice.NotifyNoteAccepted -= new NotifyNoteAcceptedDelegate(NotifyNoteAccepted);
            lk_ccTalkDevice.NotifyNoteRejected -= new NotifyNoteRejectedDelegate(NotifyNoteRejected);
            if (lk_ccTalkDevice.DeviceConfig.mb_EscrowEnabled)
            {
              lk_ccTalkDevice.NotifyNoteEscrowed -= new NotifyNoteEscrowedDelegate(NotifyNoteEscrowed);
            }
            break;
          case whCcTalkCommunication.whCcTalkCategory.CoinAcceptor:
            lk_ccTalkDevice.NotifyCoinAccepted -= new NotifyCoinAcceptedDelegate(NotifyCoinAccepted);
            lk_ccTalkDevice.NotifyCoinRejected -= new NotifyCoinRejectedDelegate(NotifyCoinRejected);
            lk_ccTalkDevice.NotifyCoinEscrowed -= new NotifyCoinEscrowedDelegate(NotifyCoinEscrowed);
            break;
          case whCcTalkCommunication.whCcTalkCategory.Datakey:
            // no events yet
            break;
        }
        lk_ccTalkDevice.NotifyMessage -= new NotifyMessageDelegate(Report);
      }
      // trick: dispose only pointer (or release in VBA terminilogy)
      if ((mk_LogFile != null))
      {
        // Releases only this object's reference to the COM log file.
        if (Marshal.IsComObject(mk_LogFile)) Marshal.ReleaseComObject(mk_LogFile);
        mk_LogFile = null;
      }
    }

    public string StringFromErrorCode(int iErrCode)
    {
      // Maps the int back to the error enum and looks up its text.
      return k_SiteCashErrors.GetErrorString((k_SiteCashErrors.e_Error)iErrCode);
    }

    public decimal AvailablePullMoney
    {
      get
      {
        throw new Win32Exception(-2147467263, string.Empty);
      }
    }

    public decimal MoneyBeingInLimbo
    {
      get
      {
        throw new Win32Exception(-2147467263, string.Empty);
      }
    }

    public bool Volatile
    {
      get
      {
        throw new Win32Exception(-2147467263, string.Empty);
      }
    }

    public decimal CheckChange(decimal amount)
    {
      throw new Win32Exception(-2147467263, string.Empty);
    }

    public void DebitTrial(decimal amount)
    {
      throw new Win32Exception(-2147467263, string.Empty);
    }

    public void EnterPullMode(decimal amount)
    {
      throw new Win32Exception(-2147467263, string.Empty);
    }

    public void ExitPullMode(bool avb_EatMoney)
    {
      throw new Win32Exception(-2147467263, string.Empty);
    }

    public void PayOutChange(decimal amount)
    {
      throw new Win32Exception(-2147467263, string.Empty);
    }

    /// <summary>
    /// Counts all escrowed items, coins and notes alike; a slot number in GetCoinValue is an index
    /// into this list.
    /// </summary>
    public int CoinCount
    {
      get
      {
        return mk_EscrowList.Count;
      }
    }

    public bool EscrowEnabled
    {
      get
      {
        // True as soon as any enabled config has escrow turned on.
        foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in mk_Settings.DeviceConfigs)
        {
          if (lk_DeviceConfig.mb_ConfigEnabled && lk_DeviceConfig.mb_EscrowEnabled)
          {
            return true;
          }
        }
        return false;
      }
    }

    public bool SequentialReturn
    {
      get
      {
        return true;
      }
    }

    public bool SingleReturn
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Accepting a single slot is not supported and always throws; AcceptAll is the supported call.
    /// </summary>
    public void Accept(int al_SlotNumber)
    {
      throw new Win32Exception(-2147467259, string.Empty);
    }

    public void AcceptAll()
    {
      // Only queues the command, and RunProc routes the escrow on its next pass. Locking keeps the
      // list consistent with the thread that reads and clears it.
      lock (this)
      {
        mk_EscrowCommanList.Add(e_EscrowAction.Accept);
      }
    }

    /// <summary>
    /// Slot numbers start at 0 here. The value comes from the holding device's channel setting
    /// divided by 10000, so a stored value of 50000 returns 5.
    /// </summary>
    public decimal GetCoinValue(int al_SlotNumber)
    {
      if (mk_EscrowList.Count <= al_SlotNumber)
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      else
      {
        // WSKUpdate: scale value
        return mk_EscrowList[al_SlotNumber].mk_ccTalkDevice.DeviceConfig.mk_CoinOrBillSettings[mk_EscrowList[al_SlotNumber].mi_Index].mr_Value / 10000;
      }
    }

    public void Reject(int al_SlotNumber)
    {
      throw new Win32Exception(-2147467259, string.Empty);
    }

    public void RejectAll()
    {
      lock (this)
      {
        mk_EscrowCommanList.Add(e_EscrowAction.Reject);
      }
    }

    public string GetCoinHtmlString(int ai_Index)
    {
      // Index is 1-based over 16 channels, so ai_Index 3 reads channel 2.
      if ((ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      // Only the first enabled coin acceptor config with channel settings is used. With none, the
      // method returns an empty string.
      foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in mk_Settings.DeviceConfigs)
      {
        if ((lk_DeviceConfig.mb_ConfigEnabled) && (lk_DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.CoinAcceptor) && (lk_DeviceConfig.mk_CoinOrBillSettings != null))
        {
          k_cct900Settings.k_DeviceConfig.k_CoinOrBill lk_CoinOrBill = lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1];
          if (lk_CoinOrBill.ms_ImageFilename.Length > 0)
          {
            // File name and description are inserted into the markup as they are.
            return "<img src=\"" + lk_CoinOrBill.ms_ImageFilename + "\" alt=\"" + lk_CoinOrBill.ms_Description + "\">";
          }
          else
          {
            return lk_CoinOrBill.ms_Description;
          }
        }
      }
      return "";
    }

    public bool IsImageTagAvailable(int ai_Index)
    {
      if ((ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      // Uses the same first matching coin acceptor as GetCoinHtmlString.
      foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in mk_Settings.DeviceConfigs)
      {
        if ((lk_DeviceConfig.mb_ConfigEnabled) && (lk_DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.CoinAcceptor) && (lk_DeviceConfig.mk_CoinOrBillSettings != null))
        {
          return lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].ms_ImageFilename.Length > 0;
        }
      }
      return false;
    }

    public bool IsCoinEnabled(int ai_Index)
    {
      if ((ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in mk_Settings.DeviceConfigs)
      {
        if ((lk_DeviceConfig.mb_ConfigEnabled) && (lk_DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.CoinAcceptor) && (lk_DeviceConfig.mk_CoinOrBillSettings != null))
        {
          // A channel counts as enabled only if it is both enabled and available.
          return lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].mb_Enabled && lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].mb_Available;
        }
      }
      return false;
    }

    public string GetCoinDescription(int ai_Index)
    {
      if ((ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      // Uses the same first matching coin acceptor as GetCoinHtmlString.
      foreach (k_cct900Settings.k_DeviceConfig lk_DeviceConfig in mk_Settings.DeviceConfigs)
      {
        if ((lk_DeviceConfig.mb_ConfigEnabled) && (lk_DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.CoinAcceptor) && (lk_DeviceConfig.mk_CoinOrBillSettings != null))
        {
          return lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].ms_Description;
        }
      }
      return "";
    }

    /// <summary>
    /// Unlike the coin methods, ai_DevID selects a config by its 1-based position in DeviceConfigs,
    /// whatever its category; a disabled config yields an empty string.
    /// </summary>
    public string GetChannelHtmlString(int ai_Index, int ai_DevID)
    {
      if ((ai_DevID < 1) || (ai_DevID > mk_Settings.DeviceConfigs.Count) || (ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      else
      {
        k_cct900Settings.k_DeviceConfig lk_DeviceConfig = mk_Settings.DeviceConfigs[ai_DevID - 1];
        if (!lk_DeviceConfig.mb_ConfigEnabled)
        {
          return "";
        }
        else
        {
          k_cct900Settings.k_DeviceConfig.k_CoinOrBill lk_CoinOrBill = lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1];
          if (lk_CoinOrBill.ms_ImageFilename.Length > 0)
          {
            return "<img src=\"" + lk_CoinOrBill.ms_ImageFilename + "\" alt=\"" + lk_CoinOrBill.ms_Description + "\">";
          }
          else
          {
            return lk_CoinOrBill.ms_Description;
          }
        }
      }
    }

    /// <summary>
    /// Same DevID and index rules as GetChannelHtmlString; a disabled config returns false.
    /// </summary>
    public bool IsChannelImageTagAvailable(int ai_Index, int ai_DevID)
    {
      if ((ai_DevID < 1) || (ai_DevID > mk_Settings.DeviceConfigs.Count) || (ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      else
      {
        k_cct900Settings.k_DeviceConfig lk_DeviceConfig = mk_Settings.DeviceConfigs[ai_DevID - 1];
        if (!lk_DeviceConfig.mb_ConfigEnabled)
        {
          return false;
        }
        return lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].ms_ImageFilename.Length > 0;
      }
    }

    /// <summary>
    /// Same DevID and index rules; true only when the channel is both enabled and available.
    /// </summary>
    public bool IsChannelEnabled(int ai_Index, int ai_DevID)
    {
      if ((ai_DevID < 1) || (ai_DevID > mk_Settings.DeviceConfigs.Count) || (ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      else
      {
        k_cct900Settings.k_DeviceConfig lk_DeviceConfig = mk_Settings.DeviceConfigs[ai_DevID - 1];
        if (!lk_DeviceConfig.mb_ConfigEnabled)
        {
          return false;
        }
        return lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].mb_Enabled && lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].mb_Available;
      }
    }

    /// <summary>
    /// Same DevID and index rules; a disabled config returns an empty string.
    /// </summary>
    public string GetChannelDescription(int ai_Index, int ai_DevID)
    {
      if ((ai_DevID < 1) || (ai_DevID > mk_Settings.DeviceConfigs.Count) || (ai_Index < 1) || (ai_Index > 16))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      else
      {
        k_cct900Settings.k_DeviceConfig lk_DeviceConfig = mk_Settings.DeviceConfigs[ai_DevID - 1];
        if (!lk_DeviceConfig.mb_ConfigEnabled)
        {
          return "";
        }
        return lk_DeviceConfig.mk_CoinOrBillSettings[ai_Index - 1].ms_Description;
      }
    }

    public bool PauseDevice
    {
      // Returns the requested state, which CheckPaused may already have reverted when a device
      // refused it.
      get
      {
        lock (this)
        {
          return mb_Paused;
        }
      }
      set
      {
        lock (this)
        {
          // A change is recorded only while the thread runs and the value differs; CheckPaused
          // pushes it to the devices on the next pass.
          if ((mk_Thread != null) && (mb_Paused != value))
          {
            mb_Paused = value;
            mb_PausedPending = true;
          }
        }
      }
    }

    /// <summary>
    /// Same 1-based DevID as the channel methods; returns the category enum as an int.
    /// </summary>
    public int GetCategory(int ai_DevID)
    {
      if ((ai_DevID < 1) || (ai_DevID > mk_Settings.DeviceConfigs.Count))
      {
        throw new Win32Exception(-2147024809, string.Empty);
      }
      else
      {
        return (int)mk_Settings.DeviceConfigs[ai_DevID - 1].me_Category;
      }
    }

    private void SetErrorCode(k_SiteCashErrors.e_Error ae_ErrorCode)
    {
      lock (this)
      {
        me_LastErrorCode = ae_ErrorCode;
      }
    }

    /// <summary>
    /// Runs on the poll thread under the same lock as PauseDevice. With no thread it clears both
    /// flags. With a pending change it tries to apply it to the devices; it returns the resulting
    /// state, and RunProc skips the pass when that state is paused.
    /// </summary>
    private bool CheckPaused()
    {
      lock (this)
      {
        if (mk_Thread == null)
        {
          mb_Paused = mb_PausedPending = false;
        }
        else if (mb_PausedPending)
        {
          for (int i = 0; i < mk_ccTalkDeviceList.Count; i++)
          {
            k_ccTalkDevice lk_ccTalkDevice = mk_ccTalkDeviceList[i];
            // Devices that are not open are left alone; they take no part in the change.
            if (lk_ccTalkDevice.IsOpen && !lk_ccTalkDevice.SetPaused(mb_Paused))
            {
              // When one device refuses, the requested state is flipped and reapplied from that
              // device back to the first. With three open devices failing at index 1, devices 1
              // and 0 get the old state and device 2 is never touched.
              mb_Paused = !mb_Paused;
              for (int j = i; j >= 0; j--)
              {
                if (mk_ccTalkDeviceList[j].IsOpen)
                {
                  mk_ccTalkDeviceList[j].SetPaused(mb_Paused);
                }
              }
              break;
            }
          }
          mb_PausedPending = false;
        }
        return mb_Paused;
      }
    }

    /// <summary>
    /// Signals the thread, waits up to ai_Timeout ms, and aborts it if it is still running.
    /// mk_Thread is cleared either way, so Active reports false afterwards.
    /// </summary>
    private void Abort(int ai_Timeout)
    {
      if ((mk_Thread != null))
      {
        mk_StoppingEvent.Set();
        if (!mk_Thread.Join(ai_Timeout))
        {
          mk_Thread.Abort();
        }
        mk_Thread = null;
      }
    }

    protected void RunProc()
    {
      while (true)
      {
        try
        {
          // sleeps for mi_PollInterval msec and setting mk_StoppingEvent and 
          // calling it in the RunProc is not much different to using a plain Sleep, 
          // but more clever if method would re-start an possibly aborted thread!
          if (mk_StoppingEvent.WaitOne(mi_PollInterval, false))
          {
            break;
          }
        }
        catch (Exception ex)
        {
          // An exception during the wait is logged and also ends the loop.
          ReportNotification(ex.Message);
          break;
        }
        if (!CheckPaused())
        {
          SetErrorCode(k_SiteCashErrors.e_Error.NoError);
          // Escrow here means "no command"; only Accept or Reject cause routing below.
          e_EscrowAction le_EscrowAction = e_EscrowAction.Escrow;
          bool lb_ClearEscrowList = false;
          lock (this)
          {
            // there's only one accept all option!
            if (mk_EscrowCommanList.Count > 0)
            {
              // If AcceptAll and RejectAll were both queued since the last pass, the earlier one
              // wins and the others are dropped.
              le_EscrowAction = mk_EscrowCommanList[0];
              mk_EscrowCommanList.Clear();
              lb_ClearEscrowList = true;
            }
          }
          DateTime ldt_Now = DateTime.Now;
          // The whole device pass holds lock(this), so host calls that take the lock wait until
          // the pass ends. Monitor locks are reentrant, so code on this thread that takes the same
          // lock does not block.
          lock (this)
          {
            foreach (k_ccTalkDevice lk_ccTalkDevice in mk_ccTalkDeviceList)
            {
              if (!lk_ccTalkDevice.IsOpen)
              {
                if (lk_ccTalkDevice.NextInitTime > ldt_Now)
                {
                  continue;
                }
                // Init receives the whole device list.
                if (!lk_ccTalkDevice.Init(mk_ccTalkDeviceList))
                {
                  // Error occured, so wait for increasing delay
                  lk_ccTalkDevice.NextInitTime = ldt_Now.Add(TimeSpan.FromSeconds((double)(30 * lk_ccTalkDevice.InitRetryCount)));
                  SetErrorCode(k_SiteCashErrors.e_Error.CannotInitDevice);
                  ReportError(k_SiteCashErrors.GetErrorString(k_SiteCashErrors.e_Error.CannotInitDevice) + " " + lk_ccTalkDevice.DeviceConfig.me_Category.ToString());
                  continue;
                }
                else
                {
                  ReportNotification(lk_ccTalkDevice.Device.CategoryString + " " + lk_ccTalkDevice.Device.Manufacturer + " " + lk_ccTalkDevice.Device.SoftwareRevision + " successfully initialized.");
                }
              }
              // Routing applies only to devices that hold escrowed items. Route(true, -1) accepts
              // all of them, Route(false, -1) rejects all, and such a device is not polled this
              // pass.
              if ((le_EscrowAction != e_EscrowAction.Escrow) && (mk_EscrowList.Exists(Item => Item.mk_ccTalkDevice == lk_ccTalkDevice)))
              {
                lk_ccTalkDevice.Route((le_EscrowAction == e_EscrowAction.Accept), -1);
                if (lk_ccTalkDevice.DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.CoinAcceptor)
                {
                  // Coin entries are left in the list here. Clearing the flag also skips the
                  // bill-entry removal below for the whole pass.
                  lb_ClearEscrowList = false;
                }
              }
              else if (!lk_ccTalkDevice.PollDevice())
              {
                // Failed polls are tolerated until PollRetryCount exceeds 4; then the device is
                // closed, and the init step retries it 3 seconds later.
                if ((lk_ccTalkDevice.PollRetryCount > 4))
                {
                  SetErrorCode(k_SiteCashErrors.e_Error.DeviceNotConnected);
                  ReportError("Connection lost when reading credit events");
                  lk_ccTalkDevice.PollRetryCount = 0;
                  lk_ccTalkDevice.Exit();
                  // re-init status after 3 seconds
                  lk_ccTalkDevice.NextInitTime = ldt_Now.Add(TimeSpan.FromSeconds(3));
                }
              }
            }
            if (lb_ClearEscrowList)
            {
              mk_EscrowList.RemoveAll(Item => Item.mk_ccTalkDevice.DeviceConfig.me_Category == whCcTalkCommunication.whCcTalkCategory.BillValidator); // clear bill escrow list because escrow command was accepted or denied
            }
          }
        }
      }
      // Reached when the loop exits normally, so every device is closed before the thread ends.
      foreach (k_ccTalkDevice lk_ccTalkDevice in mk_ccTalkDeviceList)
      {
        lk_ccTalkDevice.Exit();
      }
    }

    /// <summary>
    /// Also the target of each device's message callback. Messages are dropped when no log file was
    /// supplied to Init.
    /// </summary>
    private void Report(string as_Message, e_LogLevel ae_Level)
    {
      object Missing = null;
      if (mk_LogFile != null)
      {
        mk_LogFile.Write(2107, (short)ae_Level, "cct900", as_Message, ref Missing); // md.cDEV_GROUP_PERIPHERAL = 2107
      }
    }

    private void ReportWarning(string as_Msg)
    {
      Report(as_Msg, e_LogLevel.Warning);
    }

    private void ReportError(string as_Msg)
    {
      Report(as_Msg, e_LogLevel.Error);
    }

    private void ReportNotification(string as_Msg)
    {
      Report(as_Msg, e_LogLevel.Info);
    }

    /// <summary>
    /// Shared handler for all credit callbacks. An index above 15 is always invalid; a negative
    /// index means "all items" and is accepted only for Accept or Reject, and only when the device
    /// has escrowed items.
    /// </summary>
    private void NotifyAction(int ai_Index, k_ccTalkDevice ak_ccTalkDevice, e_EscrowAction ae_Action, string as_Item)
    {
      string[] has_Item = { "Accepted", "Rejected", "Escrowed" };
      if ((ai_Index > 15) || ((ai_Index < 0) && ((ae_Action == e_EscrowAction.Escrow) || (!mk_EscrowList.Exists(Item => Item.mk_ccTalkDevice == ak_ccTalkDevice)))))
      {
        // The array is indexed by the action's enum value, so e_EscrowAction must keep the order
        // Accept, Reject, Escrow.
        string ls_Message = string.Format("Notify{0}{1}: Invalid {0}-Index: {2}, valid: 0-15", as_Item, has_Item[((int)ae_Action)], ai_Index);
        ReportError(ls_Message);
      }
      else
      {
        decimal lr_Amount = 0;
        switch (ae_Action)
        {
          case e_EscrowAction.Accept:
            lock (this)
            {
              if (ai_Index < 0)
              { // extension reported accept all, thus calculate complete escrow list amount
                // Sums every escrowed item of this device: items with values 10000 and 20000 give
                // 1 + 2 = 3.
                foreach (k_EscrowItem item in mk_EscrowList.FindAll(Item => Item.mk_ccTalkDevice == ak_ccTalkDevice))
                {
                  // WSKUpdate: scale value
                  lr_Amount += ak_ccTalkDevice.DeviceConfig.mk_CoinOrBillSettings[item.mi_Index].mr_Value / 10000;
                }
              }
              else
              {
                // WSKUpdate: scale value
                lr_Amount = ak_ccTalkDevice.DeviceConfig.mk_CoinOrBillSettings[ai_Index].mr_Value / 10000;
              }
              // An accept clears all of this device's escrow items, even when a single index was
              // reported.
              mk_EscrowList.RemoveAll(Item => Item.mk_ccTalkDevice == ak_ccTalkDevice);
            }
            // Raised outside the lock, after the list has been updated.
            if ((OnInpayment != null))
            {
              OnInpayment(lr_Amount);
            }
            break;
          case e_EscrowAction.Escrow:
            lock (this)
            {
              // The item is recorded whether or not anyone listens; the amount is worked out only
              // for a subscriber.
              mk_EscrowList.Add(new k_EscrowItem(ai_Index, ak_ccTalkDevice));
            }
            if ((OnEscrowed != null))
            {
              // WSKUpdate: scale value
              lr_Amount = ak_ccTalkDevice.DeviceConfig.mk_CoinOrBillSettings[ai_Index].mr_Value / 10000;
              OnEscrowed(lr_Amount);
            }
            break;
          case e_EscrowAction.Reject:
            lock (this)
            {
              if ((mk_EscrowList.Count == 0) && (ai_Index < 0))
              {
                return;
              }
              if (ai_Index < 0)
              {
                // For reject-all, the total is computed only for the log message; rejection raises
                // no event.
                foreach (k_EscrowItem item in mk_EscrowList.FindAll(Item => Item.mk_ccTalkDevice == ak_ccTalkDevice))
                {
                  // WSKUpdate: scale value 
                  lr_Amount += ak_ccTalkDevice.DeviceConfig.mk_CoinOrBillSettings[item.mi_Index].mr_Value / 10000;
                }
              }
              mk_EscrowList.RemoveAll(Item => Item.mk_ccTalkDevice == ak_ccTalkDevice);
            }
            break;
        }

        string ls_Message;
        if (ai_Index < 0)
        {
          // Invariant culture with an empty currency symbol, so {1:C} prints 3 as "3.00".
          System.Globalization.CultureInfo lk_CultureInfo = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
          lk_CultureInfo.NumberFormat.CurrencySymbol = "";
          ls_Message = string.Format(lk_CultureInfo, "{0}(s) of total value {1:C} was {2}", as_Item, lr_Amount, has_Item[((int)ae_Action)].ToLower());
        }
        else
        {
          // d2 pads the index, so channel 5 appears as "05".
          ls_Message = string.Format("{0} {1:d2}: '{2}' was {3}", as_Item, ai_Index, ak_ccTalkDevice.DeviceConfig.mk_CoinOrBillSettings[ai_Index].ms_Description, has_Item[((int)ae_Action)].ToLower());
        }
        ReportNotification(ls_Message);
      }
    }

    private void NotifyCoinEscrowed(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice)
    {
      NotifyAction(ai_CoinIndex, ak_ccTalkDevice, e_EscrowAction.Escrow, "Coin");
    }

    private void NotifyCoinAccepted(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice)
    {
      NotifyAction(ai_CoinIndex, ak_ccTalkDevice, e_EscrowAction.Accept, "Coin");
    }

    private void NotifyCoinRejected(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice)
    {
      NotifyAction(ai_CoinIndex, ak_ccTalkDevice, e_EscrowAction.Reject, "Coin");
    }

    private void NotifyNoteEscrowed(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice)
    {
      NotifyAction(ai_NoteIndex, ak_ccTalkDevice, e_EscrowAction.Escrow, "Note");
    }

    private void NotifyNoteAccepted(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice)
    {
      NotifyAction(ai_NoteIndex, ak_ccTalkDevice, e_EscrowAction.Accept, "Note");
    }

    private void NotifyNoteRejected(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice)
    {
      NotifyAction(ai_NoteIndex, ak_ccTalkDevice, e_EscrowAction.Reject, "Note");
    }

    /// <summary>
    /// The numeric values are used as indexes into the action name array in NotifyAction.
    /// </summary>
    internal enum e_EscrowAction
    {
      Accept,
      Reject,
      Escrow
    }

    /// <summary>
    /// One escrowed coin or note: the channel index reported by the device and the device that
    /// holds it, used to work out values and to route or clear by device.
    /// </summary>
    internal class k_EscrowItem
    {
      internal k_EscrowItem(int ai_Indx, k_ccTalkDevice ak_ccTalkDevice)
      {
        mi_Index = ai_Indx;
        mk_ccTalkDevice = ak_ccTalkDevice;
      }

      internal int mi_Index;

      internal k_ccTalkDevice mk_ccTalkDevice;
    }
  }
}
