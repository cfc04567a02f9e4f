/*
 * Implements a COM card-payment gateway that queues debit requests and runs them one at a time
 * against a SOAP payment service. Each request is either a plain card-not-present charge or a 3-D
 * Secure exchange. DebitCard wraps the card in a k_Transaction for QueueTransaction, and
 * BeginTransaction stores it in mk_Transaction and starts StartCardRead on a thread-pool thread.
 * The 3-D Secure path is a step machine: a one-shot timer re-enters DoTransaction3DSecure every
 * 200 ms until a step ends the transaction. Results are marshaled through mk_Control.Invoke to
 * EndTransactionImpl, which raises OnTransactionComplete and starts the next queued transaction.
 * Init must run before DebitCard, because it clears mb_ShuttingDown and creates the service proxy;
 * Shutdown waits for the running transaction and then releases COM references.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;

using CreditCardLib;
using DeviceBaseLib;
using GarmeVanRuntimeLib;
using SKSharedObjectsLib;
using SiteCashLib;
using BraleZo.BraleZo;
using BraleZo.BraleZoV5;

namespace SiteCashPlugin
{
	[Guid("B7FDD11D-3A19-4140-8CB8-8083E5AF24E0")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(CreditCardLib._IGatewayEvents), typeof(CreditCardLib._IGatewayEvents2))]
    public class k_BraleZo : IProcessingGateway5, IProcessingGateway4, IProcessingGateway3, IProcessingGateway
	{
		private k_BraleZoSettings mk_Settings;
		/// <summary>
		/// Holds a BraleZoV5.Pay when mi_ApiVersion was 5 at Init and a BraleZo.Pay2 otherwise;
		/// every call site casts it by the same version test.
		/// </summary>
		private object mk_Service;
		private ILogfile2 mk_LogFile;
		private IGarmeVan4 mk_GarmeVan;
		private ISiteCash8 mk_SiteCash;
		private ICreditCard mk_CreditCard;
		private string ms_IsoCode;
		private bool mb_ShuttingDown;
		private IAsyncResult mk_PendingCall;
		/// <summary>
		/// Waiting transactions in FIFO order; every access locks on this list, and the lock also
		/// guards the idle and timer checks in QueueTransaction.
		/// </summary>
		private ArrayList mk_Transactions;
		/// <summary>
		/// The transaction being processed; the pool thread, the 3-D Secure timer thread and the
		/// mk_Control thread all read it, and only EndTransactionImpl clears it.
		/// </summary>
		private k_Transaction mk_Transaction;
		/// <summary>
		/// Signaled while no transaction runs; QueueTransaction resets it, BeginNextTransaction
		/// sets it when the queue is empty, and Shutdown waits on it.
		/// </summary>
		private ManualResetEvent mk_Idle;
		private string ms_ComputerName;
		private string ms_ComputerGUID;
		private string ms_IPAddresses;
		private string ms_FQDN;
		/// <summary>
		/// Non-null while a 3-D Secure exchange is in progress, and QueueTransaction defers new
		/// transactions during that time.
		/// </summary>
		private System.Threading.Timer mk_3DSecureTimer;
		/// <summary>
		/// Hidden control whose handle lets Invoke run result handling on the thread that
		/// constructed this object.
		/// </summary>
		private System.Windows.Forms.Control mk_Control = new System.Windows.Forms.Control();

        #region COM Registration
		[ComRegisterFunction]
		public static void RegisterFunction(Type t)
		{
			// Adds an Implemented Categories subkey under this class's CLSID; UnregisterFunction
			// deletes the same key path.
			Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("CLSID\\{" + t.GUID.ToString().ToUpper() + "}\\Implemented Categories\\{25f2f7ee-105a-4be6-a3cb-16ef95261050}");
		}
   
		[ComUnregisterFunction]
		public static void UnregisterFunction(Type t)
		{
			Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("CLSID\\{" + t.GUID.ToString().ToUpper() + "}\\Implemented Categories\\{25f2f7ee-105a-4be6-a3cb-16ef95261050}");
        }
        #endregion

        #region COM Class data members
        public event SiteCashPlugin.k_BraleZo.OnOutpaymentEventHandler OnOutpayment;

        public event SiteCashPlugin.k_BraleZo.OnProgressChangeEventHandler OnProgressChange;

        public event SiteCashPlugin.k_BraleZo.OnTransactionCompleteEventHandler OnTransactionComplete;

        public event SiteCashPlugin.k_BraleZo.OnBlockCardReaderEventHandler OnBlockCardReader;

        public event SiteCashPlugin.k_BraleZo.OnGatewayNavigateEventHandler OnGatewayNavigate;
        #endregion

		public k_BraleZo()
        {
            this.mk_Control.CreateControl();

			LoadDefaultSettings();

			ms_IPAddresses = string.Empty;

			mk_Transactions = new ArrayList();
			// Starts true so DebitCard ignores requests until Init succeeds and clears it.
			mb_ShuttingDown = true;
			// Initially signaled, because no transaction is running yet.
			mk_Idle = new ManualResetEvent(true);
			mk_3DSecureTimer = null;
		}

		/// <summary>
		/// Does nothing before Init or after CleanUp, since mk_LogFile is null then; each message
		/// gets the "BraleZo: " prefix and the "CreditCard" source.
		/// </summary>
		private void Log(short ar_LogLevel, string as_Message)
		{
			if (mk_LogFile == null)
				return;

			short li_LogCode = 0x840;

			object _dummyObject = null;
			mk_LogFile.Write(li_LogCode, ar_LogLevel,
				"CreditCard", "BraleZo: " + as_Message, ref _dummyObject);
		}
		
		/// <summary>
		/// Returns an empty string when CV codes are disabled or the card info does not implement
		/// ICreditCardInfo5, so the request is sent without a security code.
		/// </summary>
		private string GetCvv2(k_Transaction ak_Transaction)
		{
			if (mk_Settings.mb_CVCodeEnabled)
			{
				ICreditCardInfo5 ak_CreditCardInfo5 = ak_Transaction.mk_CardInfo as ICreditCardInfo5;
				if (ak_CreditCardInfo5 == null)
					return string.Empty;

				return ak_CreditCardInfo5.CVCode;
			}

			return string.Empty;
		}

		private void QueueTransaction(k_Transaction ak_Transaction)
		{
			k_Transaction ak_StartTransaction = null;

			lock (mk_Transactions)
			{
				// A new transaction starts at once only when none is running (mk_Idle set), the
				// queue is empty and no 3-D Secure timer is alive; otherwise it waits so only one
				// transaction ever owns mk_Transaction at a time.
				if (!mk_Idle.WaitOne(0) || mk_Transactions.Count > 0 || mk_3DSecureTimer != null)
				{
					// Queued work is started later by BeginNextTransaction, after the running
					// transaction ends.
					mk_Transactions.Add(ak_Transaction);
				}
				else
				{
					// Resetting inside the lock makes a concurrent caller see the gateway as busy
					// before BeginTransaction runs.
					mk_Idle.Reset();
					ak_StartTransaction = ak_Transaction;
				}
			}

			// Started outside the lock so the thread-pool hand-off never runs while the queue is
			// locked.
			if (ak_StartTransaction != null)
				BeginTransaction(ak_StartTransaction);
		}

		/// <summary>
		/// Called after each final result; it pops the oldest waiting transaction, or marks the
		/// gateway idle when none is left.
		/// </summary>
		private void BeginNextTransaction()
		{
			k_Transaction ak_StartTransaction = null;

			lock (mk_Transactions)
			{
				if (mk_Transactions.Count > 0)
				{
					ak_StartTransaction = (k_Transaction) (mk_Transactions[0]);
                    mk_Transactions.RemoveAt(0);
				}
				else
				{
					mk_Idle.Set();
				}
			}

			if (ak_StartTransaction != null)
				BeginTransaction(ak_StartTransaction);
		}

		private void BeginTransaction(k_Transaction ak_Transaction)
		{
			// Set before the work item is queued, because StartCardRead reads mk_Transaction and
			// takes no state argument.
			mk_Transaction = ak_Transaction;

			ThreadPool.QueueUserWorkItem(StartCardRead);
		}

		private void StartCardRead(object ak_State)
		{
			// 3-D Secure is tried only with API version 5, the setting enabled and a card that
			// k_3DSecure accepts; anything else takes the plain charge path.
			if (mk_Settings.mi_ApiVersion < 5 || !mk_Settings.mb_Enabled3DSecure || !k_3DSecure.Is3DSecureSupported(mk_Transaction.mk_CardInfo))
			{
				DoTransactionCardNotPresent();
                return;
			}

			DoTransaction3DSecure(null);
		}

        private void DoTransactionCardNotPresent()
        {
			ICreditCardInfo k_CardInfo = mk_Transaction.mk_CardInfo;

			string card_number = k_CardInfo.Number;
			// Expiry is sent as two-digit year then month, e.g. Year 2027 and Month 3 give "2703".
			string expire_date = string.Format("{0:00}{1:00}", k_CardInfo.Year % 100, k_CardInfo.Month);
			// The amount goes to the service in minor units with fractions dropped, e.g. 12.345
			// becomes 1234.5 and then "1234".
			string amount = Decimal.Truncate(mk_Transaction.mk_cyAmount * new Decimal(100)).ToString();

			Log(20, "starting transaction " + mk_Transaction.GetId() + ", capturing " + mk_Transaction.mk_cyAmount + " " + ms_IsoCode);

			Exception lk_Exception = null;
			try
			{
				object result;

				// The version 5 proxy takes CVV, card holder names and extra empty fields; other
				// versions use Pay2 with only card, expiry, amount, currency, id and merchant
				// category.
				switch (mk_Settings.mi_ApiVersion)
				{
					case 5:
							result = ((Pay)mk_Service).RequestNoCardRead(
								mk_Settings.ms_MerchantId,
								mk_Settings.ms_ValidationCode,
								"",
								card_number, expire_date, "",
								"", // CarOwner
								GetCvv2(mk_Transaction), // SecurityCode (CV2/CVV2)
								"", "", // AVS
								"", "", // Billing address
								k_CardInfo.FirstName, k_CardInfo.LastName,
								amount, ms_IsoCode, mk_Transaction.GetId(),
								ReplaceVariables(mk_Settings.GetMerchantCategory()),
								"", "", "", "", ""
								);

							break;

					default:
							result = ((Pay2)mk_Service).RequestNoCardRead(
								mk_Settings.ms_MerchantId,
								mk_Settings.ms_ValidationCode,
								"",
								card_number, expire_date, "", // CardStripe
								amount, ms_IsoCode, mk_Transaction.GetId(),
								ReplaceVariables(mk_Settings.GetMerchantCategory()));										

							break;
				}

				Log(20, "Endtransaction Called");
				// Invoke blocks this pool thread until EndTransactionImpl has run on the control
				// thread, which may already start the next transaction.
				mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), new object[] {result, mk_Transaction});
			}
			catch (WebException wex)
			{
				lk_Exception = wex;
			}
			catch (Exception ex)
			{
				lk_Exception = ex;
			}

			// Any exception is reported as a null result, which EndTransactionImpl turns into an
			// E_FAIL completion.
			if (lk_Exception != null)
			{
				Log(30, "Transaction failed " + mk_Transaction.GetId() + ", ErrorText: " + lk_Exception.Message);
				mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), new object[] {null, mk_Transaction});
			}
        }
		 
        /// <summary>
        /// Runs one step per call; StartCardRead calls it first with null, and after that the timer
        /// calls it.
        /// </summary>
        private void DoTransaction3DSecure(object ak_State)
        {
			int li_HResult = 0;

			if (mk_Transaction == null)
				return;

			if (mk_Transaction.mk_3DSecure == null)
				mk_Transaction.Init3DSecure(20);

			// A failed step result other than E_PENDING was set by the previous step or by
			// EndTransaction(HttpWebResponse), and it is copied to li_HResult to stop the
			// exchange. E_PENDING itself leaves li_HResult at zero, so the timer is re-armed and
			// waits.
			if (k_Win32Api.FAILED(mk_Transaction.mk_3DSecure.mh_StepResult))
			{
				if (mk_Transaction.mk_3DSecure.mh_StepResult != HRESULT.E_PENDING)
				{
					li_HResult = mk_Transaction.mk_3DSecure.mh_StepResult;

					mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.E_PENDING;
				}
			}
			else
			{
				// Marked pending before the step runs, so the next tick does nothing unless this
				// step or its response handler sets S_OK.
				mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.E_PENDING;

				switch (mk_Transaction.mk_3DSecure.me_3DSecureStep)
				{
					case e_3DSecureStep.e_Init:

						// The step is advanced before the service call, so a "3P" answer leads
						// straight to the PaReq check on the next tick.
						mk_Transaction.mk_3DSecure.me_3DSecureStep = e_3DSecureStep.e_CheckPaReq;
						try
						{
							ICreditCardInfo k_CardInfo = mk_Transaction.mk_CardInfo;

							string card_number = k_CardInfo.Number;
							string expire_date = string.Format("{0:00}{1:00}", k_CardInfo.Year % 100, k_CardInfo.Month);
							string amount = Decimal.Truncate(mk_Transaction.mk_cyAmount * new Decimal(100)).ToString();

							BraleZo.BraleZoV5.BraleZoResult3D result;

							result = ((Pay) mk_Service).Request3DsNoCardRead(
								mk_Settings.ms_MerchantId,
								mk_Settings.ms_ValidationCode,
								mk_Settings.ms_UrlDralevio3D,
								card_number, expire_date, "",
								"", // CarOwner
								GetCvv2(mk_Transaction), // SecurityCode (CV2/CVV2)
								"", "", // AVS
								"", "", // Billing address								
								k_CardInfo.FirstName, k_CardInfo.LastName,
								amount, ms_IsoCode, mk_Transaction.GetId(),
								ReplaceVariables(mk_Settings.GetMerchantCategory()),
								"0",
								"", "", "", ""
								);

							// On "3P" the ACS URL, PaReq and MD are kept for the browser redirect,
							// and the timer is created with no due time; the re-arm block at the
							// end of this method starts it.
							if (result.TxState == "3P")
							{
								mk_Transaction.mk_3DSecure.ms_UrlACS = result.ACSUrl;
								mk_Transaction.mk_3DSecure.ms_PaReq = result.PAReq;
								mk_Transaction.mk_3DSecure.ms_MD = result.MD;

								mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.S_OK;

								if (mk_3DSecureTimer == null)
									mk_3DSecureTimer = new System.Threading.Timer(DoTransaction3DSecure);
								break;
							}

							// "3N" falls back to a plain card-not-present charge without a timer;
							// any other state ends the transaction with this result.
							if (result.TxState == "3N")
							{
								DoTransactionCardNotPresent();
							}
							else
							{
								// Card enrolled with 3D Secure, but no 3D Secure transaction possible => no further Timer
								mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), new object[] {result, mk_Transaction});
							}
						}
						catch (Exception ex)
						{
							Log(30, "Transaction failed " + mk_Transaction.GetId() + ", ErrorText: " + ex.Message);
							li_HResult = HRESULT.E_FAIL;
						}
						break;

					case e_3DSecureStep.e_CheckPaReq:

						// Without a PaReq there is nothing to authenticate, so the timer is
						// dropped and a plain charge is made.
						if (string.IsNullOrEmpty( mk_Transaction.mk_3DSecure.ms_PaReq))
						{
							mk_3DSecureTimer.Dispose();
							mk_3DSecureTimer = null;

							DoTransactionCardNotPresent();
                            break;
                        }

						string ls_Url = string.Empty;
						// Builds a relative query string with each value escaped, e.g.
						// "?UrlACS=https%3A%2F%2F...&PaReq=...&TermUrl=...&MD=...", and hands it
						// to the host through OnGatewayNavigate for the "creditcard-3dsecure"
						// dialog.
						string[] lk_Substitutions = new string[] { "?UrlACS=", "&PaReq=", "&TermUrl=", "&MD="};
						string[] lk_Values = new string[] { mk_Transaction.mk_3DSecure.ms_UrlACS,
															mk_Transaction.mk_3DSecure.ms_PaReq,
															mk_Settings.ms_UrlDralevio3D,
															mk_Transaction.mk_3DSecure.ms_MD};
						for (int i=0; i<lk_Substitutions.Length; i++)
						{
							ls_Url += lk_Substitutions[i];
							ls_Url += Uri.EscapeDataString( lk_Values[i]);
						}
						GatewayNavigate(ls_Url, false);
						
						mk_Transaction.mk_3DSecure.me_3DSecureStep = e_3DSecureStep.e_Poll;

						// S_OK lets the next tick go on to polling.
						mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.S_OK;

						break;

					case e_3DSecureStep.e_Poll:

						// Elapsed time since mdw_StartTime is checked against mi_Timeout3DSecure
						// seconds. E_PENDING counts as a failure in the final check, so a timeout
						// closes the dialog, drops the timer and reports a null result that
						// carries ms_ErrorMessage.
						if (DateTime.Now - mk_Transaction.mk_3DSecure.mdw_StartTime > TimeSpan.FromSeconds(mk_Settings.mi_Timeout3DSecure))
						{
							li_HResult = HRESULT.E_PENDING;
							mk_Transaction.mk_3DSecure.ms_ErrorMessage = "Transaction terminated because of timeout";
							Log(20, mk_Transaction.mk_3DSecure.ms_ErrorMessage);
							break;
						}

						ASCIIEncoding encoding = new ASCIIEncoding ();
						// The poll request sends ms_MD as the XID and asks the poll URL whether
						// the authentication response has arrived.
						string postData =
							"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n\n" +
							string.Format(@"
                            <Request>
                                <Transaction3D>
                                    <XID>{0}</XID>
                                    <Action>Poll</Action>
                                </Transaction3D>
                            </Request>", mk_Transaction.mk_3DSecure.ms_MD);
						byte[] data = encoding.GetBytes (postData);

						try
						{
							HttpWebRequest request = (HttpWebRequest) WebRequest.Create (mk_Settings.ms_Url3DSecurePoll);
							request.Method = "POST";
							request.ContentType = "application/x-www-form-urlencoded";
							request.ContentLength = data.Length;

							Stream stream = request.GetRequestStream ();
							stream.Write (data, 0, data.Length);
							stream.Close ();

							HttpWebResponse ak_Response = (HttpWebResponse) request.GetResponse ();

							// The response is parsed on the control thread; because Invoke is
							// synchronous, mh_StepResult is already set when the next tick runs.
							mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), new object[] {ak_Response, mk_Transaction});
						}
						catch (Exception ex)
						{
							Log(30, "Transaction failed " + mk_Transaction.GetId() + ", ErrorText: " + ex.Message);
							li_HResult = HRESULT.E_FAIL;
						}						
						break;

					case e_3DSecureStep.e_CheckPaResp:

						// The authentication is finished at this point, so the dialog is closed
						// and the timer stopped before the final service call.
						GatewayNavigate(null, true);

						if (mk_3DSecureTimer != null)
							mk_3DSecureTimer.Dispose();

						mk_3DSecureTimer = null;
						try
						{
							BraleZo.BraleZoV5.BraleZoResult3D result = ((Pay) mk_Service).CompletePay3DS(
								mk_Settings.ms_MerchantId,
								mk_Settings.ms_ValidationCode,
								"",
								mk_Transaction.mk_3DSecure.ms_MD, mk_Transaction.mk_3DSecure.ms_PaResp, "");
							mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), new object[] {result, mk_Transaction});
							// Returns to skip the re-arm block, because the timer has already been
							// disposed.
							return;
						}
						catch (Exception ex)
						{
							Log(30, "Transaction failed " + mk_Transaction.GetId() + ", ErrorText: " + ex.Message);
							li_HResult = HRESULT.E_FAIL;
							break;
						}						

					default:
						li_HResult = HRESULT.E_FAIL;
						break;
                }
			}

			// Any failure closes the 3-D Secure dialog, stops the timer and ends the transaction
			// with a null result.
			if (k_Win32Api.FAILED(li_HResult))
			{
				GatewayNavigate(null, true);

				if (mk_3DSecureTimer != null)
					mk_3DSecureTimer.Dispose();

				mk_3DSecureTimer = null;

				mk_Control.Invoke(new EndTransactionDelegate(EndTransactionImpl), new object[] {null, mk_Transaction});
			}
			else
			{
				// The timer is one-shot and re-armed only after a step finishes, so timer
				// callbacks for the same exchange do not overlap.
				if (mk_3DSecureTimer != null)
					mk_3DSecureTimer.Change(200, 0);
			}
        }
		
		/// <summary>
		/// Runs on the mk_Control thread through Invoke. A null result becomes an E_FAIL
		/// completion, an HttpWebResponse is only a poll answer, and the service result types are
		/// final results.
		/// </summary>
		private void EndTransactionImpl(object ak_Result, k_Transaction ak_Transaction)
		{
			if (ak_Result == null)
			{
				// mk_Transaction is the same object as ak_Transaction here; its 3-D Secure
				// message, if any, explains the failure.
				string message = (mk_Transaction.mk_3DSecure == null) ? String.Empty : mk_Transaction.mk_3DSecure.ms_ErrorMessage;
				TransactionComplete(ak_Transaction, ak_Transaction.mk_CardInfo, message, ak_Transaction.mk_cyAmount, HRESULT.E_FAIL);
			}
			else
			if (ak_Result is HttpWebResponse)
			{
				EndTransaction((HttpWebResponse) ak_Result, ak_Transaction);
				// A poll answer only updates the 3-D Secure state, so the transaction stays
				// current and the queue is not advanced.
				return;
			}
			else
			if (ak_Result is BraleZo.BraleZoV5.BraleZoResult)
			{
				EndTransaction((BraleZo.BraleZoV5.BraleZoResult) ak_Result, ak_Transaction);
			}
			else
			{
                EndTransaction((BraleZo.BraleZo.BraleZoResult)ak_Result, ak_Transaction);
            }

			// Cleared before BeginNextTransaction, which may assign the next transaction at once.
			mk_Transaction = null;

			BeginNextTransaction();
		}

		/// <summary>
		/// Parses the poll XML by remembering the last opened element name in lower case. For
		/// &lt;XID&gt;abc&lt;/XID&gt;, the name "xid" is stored, the text "abc" goes into XID, and
		/// the end tag clears the name again.
		/// </summary>
		private void EndTransaction(HttpWebResponse ak_Result, k_Transaction ak_Transaction)
		{
			try
			{
				string XID = string.Empty;
				string LastName = string.Empty;

				XmlTextReader reader = new XmlTextReader(ak_Result.GetResponseStream());
				// A null resolver stops the reader from fetching external resources named in the
				// response.
				reader.XmlResolver = null;
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						LastName = reader.Name.ToLower();
					}
					else
					if (reader.NodeType == XmlNodeType.EndElement)
					{
						LastName = string.Empty;
					}
					else
					if (reader.NodeType == XmlNodeType.Text)
					{
						switch (LastName)
						{
							case "pares":
								ak_Transaction.mk_3DSecure.ms_PaResp = reader.Value;
								break;

							case "xid":
								XID = reader.Value;
								break;
						}
					}
				}

				ak_Result.Close();

				// A reply for a different MD fails the step, and the next timer tick aborts the
				// transaction.
				if (XID != ak_Transaction.mk_3DSecure.ms_MD)
				{
					ak_Transaction.mk_3DSecure.ms_ErrorMessage = "invalid XID recieved";
					mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.E_FAIL;
					return;
				}

				// Without a PaRes the step stays e_Poll, and S_OK below makes the next tick poll
				// again.
				if (!string.IsNullOrEmpty(ak_Transaction.mk_3DSecure.ms_PaResp))
					ak_Transaction.mk_3DSecure.me_3DSecureStep = e_3DSecureStep.e_CheckPaResp;

				mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.S_OK;
			}
			catch (Exception ex)
			{
				mk_Transaction.mk_3DSecure.ms_ErrorMessage = ex.Message;
				mk_Transaction.mk_3DSecure.mh_StepResult = HRESULT.E_FAIL;
			}
		}

		private void EndTransaction(BraleZo.BraleZo.BraleZoResult ak_Result, k_Transaction ak_Transaction)
		{
			// The error text is built even on success and is passed to the completion event, e.g.
			// ReturnText "X" with ReturnCode 12 gives "X (12)".
			string as_ErrorText = string.Format("{0} ({1})", ak_Result.ReturnText, ak_Result.ReturnCode);

			mk_PendingCall = null;

			decimal cyAmount = new decimal(0);
			if (ak_Result.ReturnCode == 0)
			{
				// CaptureAmount comes back in minor units, e.g. "1234" is reported as 12.34.
				cyAmount = Decimal.Parse(ak_Result.CaptureAmount) / new decimal(100);
				Log(20, "Transaction finished " + ak_Transaction.GetId() + ", captured " + cyAmount + " " + ak_Result.Currency + " reference code: " + ak_Result.TxID);
			}
			else
			{
				Log(30, "Transaction failed " + ak_Transaction.GetId() + ", ErrorText: " + as_ErrorText);
			}

			long hr = (ak_Result.ReturnCode == 0) ? HRESULT.S_OK : HRESULT.E_FAIL;
			TransactionComplete(ak_Transaction, ak_Transaction.mk_CardInfo, as_ErrorText, cyAmount, (int) hr);
		}

		private void EndTransaction(BraleZo.BraleZoV5.BraleZoResult ak_Result, k_Transaction ak_Transaction)
		{
			string as_ErrorText = string.Format("{0} ({1})", ak_Result.ReturnText, ak_Result.ReturnCode);
            // For 3-D Secure results in state "3D" or "3X", TxStateText is appended to the error
            // text.
            if (ak_Result is BraleZo.BraleZoV5.BraleZoResult3D)
            {
                if (ak_Result.TxState == "3D" ||
                    ak_Result.TxState == "3X")
                {
                    as_ErrorText += "; " + ak_Result.TxStateText;
                }
            }

			mk_PendingCall = null;

			decimal cyAmount = new decimal(0);
			if (ak_Result.ReturnCode == 0)
			{
				cyAmount = Decimal.Parse(ak_Result.CaptureAmount) / new decimal(100);
				Log(20, "Transaction finished " + ak_Transaction.GetId() + ", captured " + cyAmount + " " + ak_Result.Currency + " reference code: " + ak_Result.TxID);
			}
			else
			{
				Log(30, "Transaction failed " + ak_Transaction.GetId() + ", ErrorText: " + as_ErrorText);
			}

			long hr = (ak_Result.ReturnCode == 0) ? HRESULT.S_OK : HRESULT.E_FAIL;
			TransactionComplete(ak_Transaction, ak_Transaction.mk_CardInfo, as_ErrorText, cyAmount, (int) hr);
		}

		private void TransactionComplete(
			k_Transaction ak_Transaction,
			ICreditCardInfo ak_CardInfo,
			string as_ErrorText,
			decimal ak_Amount,
			int ai_Result)
		{
			// Closes the progress dialog only when the host UI implements IGarmeVanUI3, then
			// reports the host's transaction id to subscribers.
			IGarmeVanUI3 ak_UI = mk_GarmeVan.GarmeVanUI as IGarmeVanUI3;
			if (ak_UI != null)
				ak_UI.CloseHtmlDialogs("creditcard-progress");

			if (OnTransactionComplete != null)
				OnTransactionComplete(ak_Transaction.mi_TransID, ak_Transaction.mk_CardInfo, as_ErrorText, ak_Amount, ai_Result);
		}
	
		/// <summary>
		/// A null URL with ab_Terminate true asks the host to close the 3-D Secure dialog.
		/// </summary>
		private void GatewayNavigate(string as_Url, bool ab_Terminate)
		{
			if (OnGatewayNavigate != null)
				OnGatewayNavigate(as_Url, "creditcard-3dsecure", ab_Terminate);
		}
		#region Processinggateway Member Functions
		public void ValidateCard( object pCardInfo,  int lTransID) 
		{
		}

		public string DisplayName
		{
            get { return "3C Communications - BraleZo"; }
		}

		public System.Object CreditCards
		{
			// Lists only the card types enabled in settings, in a fixed order: Amex, Visa,
			// MasterCard, Diners Club, DanCard.
			get
			{
				ArrayList list = new ArrayList();
				if (mk_Settings.mb_Amex)
					list.Add(e_CreditCardType.e_Amex);
				if (mk_Settings.mb_Visa)
					list.Add(e_CreditCardType.e_Visa);
				if (mk_Settings.mb_MasterCard)
					list.Add(e_CreditCardType.e_MasterCard);
				if (mk_Settings.mb_DinersClub)
					list.Add(e_CreditCardType.e_DinersClub);
                if (mk_Settings.mb_DanCard)
                    list.Add(e_CreditCardType.e_DanCard);
				return list;
			}
		}

		public void DebitCard( object ak_CardInfo, decimal cyAmount, int lTransID )
		{
			// Requests that arrive before Init or after Shutdown are dropped without any
			// completion event.
			if (mb_ShuttingDown)
				return; // Don't debit anymore, we're shutting down...

			ICreditCardInfo k_CardInfo = (ICreditCardInfo) ak_CardInfo;
			k_Transaction k_Trans = new k_Transaction(k_CardInfo, cyAmount, lTransID);

			QueueTransaction(k_Trans);
		}
		
		public void ShowConfigDialog( int ah_ParentWnd )
		{
			// The dialog gets the live settings object rather than a copy.
			k_BraleZoConfig k_Config = new k_BraleZoConfig(mk_Settings);
			k_Config.ShowDialog(new k_HandleWrapper(ah_ParentWnd));
		}

		private SKSharedObjectsLib.ISKHtmlDialog PrepareDialog(string as_DialogName)
		{
			IGarmeVanUI k_UI = (IGarmeVanUI) mk_GarmeVan.GarmeVanUI;
			SKSharedObjectsLib.ISKHtmlDialog k_Dialog = (SKSharedObjectsLib.ISKHtmlDialog) k_UI.CreateHTMLDialog();
			// Any open dialog with the same name is closed before the new one is configured.
			k_UI.CloseHtmlDialogs(as_DialogName);

			k_Dialog.LoadDefaultSettings(as_DialogName);
			k_Dialog.Closable = true;
			k_Dialog.CloseOnInput = false;
			k_Dialog.PreventInput = false;
			k_Dialog.TopMostWindow = true;

			return k_Dialog;
		}

		private void ShowHTMLDialog(string as_DialogName, int ai_MessageID, int ai_TitleID)
		{
			SKSharedObjectsLib.ISKHtmlDialog k_Dialog = PrepareDialog(as_DialogName);

			k_DialogMessage k_MessageObject = new k_DialogMessage(mk_GarmeVan, ai_MessageID, ai_TitleID, -1);

			k_Dialog.AttachDispatch("DialogMessage", k_MessageObject);

			k_Dialog.ShowDialog();
		}
		
		public void IsCurrencySupported( string sCurSym ) {}

		/// <summary>
		/// The order matters: host references come first, then the currency check, which cleans up
		/// and rethrows on failure. Only then is the shutdown flag cleared, the host identity
		/// stored for ReplaceVariables and the proxy created.
		/// </summary>
		public void Init(object ak_SiteCash, object pLogfile)
		{
			mk_SiteCash = (ISiteCash8) ak_SiteCash;
			mk_LogFile = (ILogfile2) pLogfile;
			mk_GarmeVan = (IGarmeVan4) mk_SiteCash.GarmeVan;

			ICashDeviceCollection3 k_Devices = (ICashDeviceCollection3) mk_SiteCash.Devices;
			foreach (ISiteCashDevice k_Device in k_Devices)
			{
				// If several devices are named "CreditCard", the last one wins.
				if (k_Device.ScriptDeviceName == "CreditCard")
					mk_CreditCard = (ICreditCard) k_Device;
			}
			
			ICurrencyFormatter3 k_CurrencyFormatter = (ICurrencyFormatter3) mk_SiteCash.CreateCurrencyFormatter();
			ms_IsoCode = k_CurrencyFormatter.ISOCode;

			try
			{
				IsCurrencySupported(ms_IsoCode);
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				ShowHTMLDialog("creditcard-error", 2902, 2901);
				Log(40, "The currency your have selected in the SiteCash configuration is not supported.");
				CleanUp();
				throw ex;
			}

			mb_ShuttingDown = false;

			ms_ComputerName = mk_GarmeVan.ComputerName;
			ms_ComputerGUID = mk_GarmeVan.ComputerGUID;

			INetwork2 ak_Network = (INetwork2) mk_GarmeVan.Network;
			ms_FQDN = ak_Network.FullyQualifiedDomainName;
			foreach (string as_Address in (IInternetAddressCollection) ak_Network.InternetAddresses)
			{
				if (ms_IPAddresses != string.Empty)
					ms_IPAddresses += ", ";

				ms_IPAddresses += as_Address;
			}

			// The proxy is created only when none exists, so the API version seen here fixes the
			// proxy type until CleanUp clears it.
			if (mk_Service == null)
			{
				switch (mk_Settings.mi_ApiVersion)
				{
					case 5:
						mk_Service = new BraleZo.BraleZoV5.Pay();
						break;

					default:
						mk_Service = new BraleZo.BraleZo.Pay2();
						((Pay2) mk_Service).Timeout = 30000;
                        break;
				}
				// An empty gateway URL keeps the proxy's built-in endpoint.
				if (mk_Settings.ms_UrlGateway.Length > 0)
					((System.Web.Services.Protocols.SoapHttpClientProtocol) mk_Service).Url = mk_Settings.ms_UrlGateway;
			}
		}

		/// <summary>
		/// Both the %name% and the $(name) placeholder forms are replaced, case-sensitively, e.g.
		/// "POS-%computername%" with computer name "TILL1" gives "POS-TILL1". A null value removes
		/// the placeholder.
		/// </summary>
		private string ReplaceVariables(string	as_InputString)
		{
            string retString = as_InputString.Replace("%computername%", this.ms_ComputerName);
            retString = retString.Replace("%computerguid%", this.ms_ComputerGUID);
            retString = retString.Replace("%ipaddresses%", this.ms_IPAddresses);
            retString = retString.Replace("%fqdn%", this.ms_FQDN);
            retString = retString.Replace("$(computername)", this.ms_ComputerName);
			retString = retString.Replace("$(computerguid)", this.ms_ComputerGUID);
			retString = retString.Replace("$(ipaddresses)", this.ms_IPAddresses);
			retString = retString.Replace("$(fqdn)", this.ms_FQDN);
			return retString;
		}

		public void Shutdown()
		{
			// Set first so DebitCard rejects new work, and the queue is then cleared so only the
			// running transaction is awaited.
			mb_ShuttingDown = true;

			lock (mk_Transactions)
			{
				mk_Transactions.Clear();
			}

			// Waits until the current transaction completes; that completion is marshaled to the
			// mk_Control thread, so its messages are pumped while waiting in case this is that
			// thread.
			while (!mk_Idle.WaitOne(50))
				Application.DoEvents();

			CleanUp();

			GC.Collect();
		}

		/// <summary>
		/// Releases the host's COM references and drops the proxy, so a later Init builds a new
		/// one; Init also calls it when the currency check fails.
		/// </summary>
		private void CleanUp()
		{
			mk_Service = null;

			if (mk_LogFile != null && Marshal.IsComObject(mk_LogFile))
				Marshal.ReleaseComObject(mk_LogFile);
			mk_LogFile = null;

            if (mk_CreditCard != null && Marshal.IsComObject(mk_CreditCard))
                Marshal.ReleaseComObject(mk_CreditCard);
			mk_CreditCard = null;

			if (mk_SiteCash != null && Marshal.IsComObject(mk_SiteCash))
				Marshal.ReleaseComObject(mk_SiteCash);
			mk_SiteCash = null;

			if (mk_GarmeVan != null && Marshal.IsComObject(mk_GarmeVan))
				Marshal.ReleaseComObject(mk_GarmeVan);
			mk_GarmeVan = null;
		}

		public void LoadDefaultSettings()
		{
			mk_Settings = new k_BraleZoSettings();
		}

		/// <summary>
		/// Replaces the settings with those read from the node; an existing proxy is kept as it is.
		/// </summary>
		public void Load(object ak_XMLDomNode)
		{
			MSXML2.IXMLDOMNode ak_Node = (MSXML2.IXMLDOMNode) ak_XMLDomNode;
            mk_Settings = new k_BraleZoSettings(ak_Node);
		}

		public void Save(object ak_XMLDomNode)
		{
			MSXML2.IXMLDOMNode ak_Node = (MSXML2.IXMLDOMNode) ak_XMLDomNode;

			mk_Settings.Save(ak_Node);
		}

		public void CheckChange( decimal acy_Amount ) {}

		public void PayOutChange( decimal acy_Amount ) {}

		public void FinalizeTransactions() {}

		public void FillUpCardBegin( object pCardInfo, decimal cyAmount, int lTransID )
		{
			return;
		}

		public void FillUpCardEnd( object pCardInfo, int lTransID )
		{
			return;
		}

		public void GetCardBalance( object pCardInfo, int lTransID )
		{
			return;
		}

		public void GetLastTransactionInfo( out ICreditCardInfo ppCardInfo, out int pTransactionType, out int pTransactionTime )
		{
			ppCardInfo = null;
			pTransactionType = 0;
			pTransactionTime = 0;
		}

		public bool RegisterServiceEnabled
		{
			get
			{
				return false;
			}

			set
			{
			}
		}

		public void StartRegisterService( object pCardInfo, int lTransID )
		{
		}

		public bool get_ServiceEnabled( int lServiceID )
		{
			// Service IDs 3 and 4 report the CV-code setting and ID 5 reports 3-D Secure, and each
			// is true only with API version 5 or higher.
			switch (lServiceID)
			{
				case 3:
				case 4:
					return mk_Settings.mi_ApiVersion >= 5 && mk_Settings.mb_CVCodeEnabled;

				case 5:
					return mk_Settings.mi_ApiVersion >= 5 && mk_Settings.mb_Enabled3DSecure;

				default:
					return false;
			}
		}

		public void set_ServiceEnabled( int lServiceID, bool pVal )
		{
			// Below API version 5 the call is ignored, and so are unknown service IDs.
			if (mk_Settings.mi_ApiVersion < 5)
				return;

			switch (lServiceID)
			{
				case 3:
				case 4:
                    this.mk_Settings.mb_CVCodeEnabled = pVal;
					break;

				case 5:
					this.mk_Settings.mb_Enabled3DSecure = pVal;
					break;
			}
		}

        public void StartService(object pCardInfo, int lTransID, int lServiceID)
        {
        }
		#endregion
		
		/// <summary>
		/// A read-only carrier of amount, card and transaction id that exposes ITransactionData; as
		/// a MarshalByRefObject it is passed by reference across remoting boundaries.
		/// </summary>
		private class k_Data : MarshalByRefObject, ITransactionData
		{
			private decimal mk_cyAmount;
			private ICreditCardInfo mk_Info;
			private int mi_TransId;

			public k_Data( decimal ak_cyAmount, ICreditCardInfo ak_Info, int ai_TransId )
			{
				mk_cyAmount = ak_cyAmount;
				mk_Info = ak_Info;
				mi_TransId = ai_TransId;
			}

			public decimal Amount
			{
				get { return mk_cyAmount; }
			}

			public object CreditCard
			{
				get { return mk_Info; }
			}

			public int TransactionID
			{
				get { return mi_TransId; }
			}
		}

		/// <summary>
		/// Signature used with mk_Control.Invoke to hand a result and its transaction to
		/// EndTransactionImpl.
		/// </summary>
		[ComVisible(false)]
		delegate void EndTransactionDelegate(
			object ak_Result,
			k_Transaction ak_Transaction);

		public delegate void OnBlockCardReaderEventHandler(bool avb_Block);

		public delegate void OnGatewayNavigateEventHandler(string sUrl, string sDialogName, bool avb_Terminate);

		public delegate void OnOutpaymentEventHandler(decimal acy_Amount);

		public delegate void OnProgressChangeEventHandler(int lTransID, int lCur, int lMax, string sStatusTxt);

		public delegate void OnTransactionCompleteEventHandler(int lTransID, object pCreditCardInfo, string ErrorTxt, decimal cyAmount, int hResult);
    }
}
