/*
 * Base for the jobs that run on the runner's thread. A subclass implements Execute and records its
 * outcome through the SetResult overloads: a result value, an optional error code and an optional
 * message. ResultMask holds bit flags that say which of the code and the message were set. Before
 * Execute runs, the runner sets JobId, Pending and the completion callback. The job reports that
 * it is done through that callback, and the runner then reads the outcome through the properties.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MSXML2;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Windows.Forms;
using Dralevio.Longinus.Common.JobSystem;

namespace SiteRemoteDll
{
	// the jobs executed by the jobs thread. Front-end for the service that executes the job (script interpreter, command handler)
	public abstract class k_ClientJobBase
	{
		/// <summary>
		/// Result holds these values as ints; no member uses 5, 9 or 10.
		/// </summary>
		public enum e_Errors
		{
			eIncompleteJobInfo = 1,
			eCouldNotAllocFile = 2,
			eCouldNotMoveFile = 3,
			eNoActiveSession = 4,
			eFileNotFound = 6,
			eIsolationCopyFailed = 7,
			eOpenFileFailed = 8,
			eRequestOutOfRange = 11,
			eCopyFailed = 12,
			eMoveFailed = 13,
			eDeleteFailed = 14,
			eInvalidAction = 15,
			eFileExists = 16,
			eCreateLocatorFailed = 17,
			eServerNotAvailable = 18,
			eInvalidQuery = 19,
			eInstanceCreationFailed = 20,
			eInitFailed = 21,
			eNoGarmeVan = 22,
			eAttachGarmeVanFailed = 23,
			eScriptError = 24,
			eTerminatingFailed = 25,
			eProgIDNotFound = 26,
			eCLSIDNotFound = 27,
			eStartProcessFailed = 28,
			eGetExitCodeFailed = 29,
			eProcessFailed = 30,
			eProcessTerminated = 31,
			eInvalidCommand = 32,
			eCommandFailed = 33,
			eCreateDirFailed = 34,
			eNoAccess = 35,
			eRelativePathRejected = 36,
			eJobException = 4000,
		}

		/// <summary>
		/// Bits are ORed in, so setting a code and a message gives ErrorCode|ErrorMsg = 0x03;
		/// ErrorAll covers every bit.
		/// </summary>
		[Flags]
		public enum e_ResultMask : int
		{
			ErrorNone = 0x00,
			ErrorCode = 0x01,
			ErrorMsg = 0x02,

			ErrorAll = 0xff,
		}

		protected string ms_JobId;
		protected string ms_Name;
		protected IJobCompleteCallback mk_JobCompleteCallback;
		protected int mi_Result;
		protected string ms_ErrorMsg;
		protected int mi_ErrorCode;
		protected int mi_ResultMask;
		protected AutoResetEvent mk_Abort;
		protected int mi_TimeOut;		// sec
		protected bool mb_Pending;

		public abstract void Execute(Dictionary<string, string> ak_Arguments, GarmeVanRuntimeLib.IGarmeVan ak_GarmeVan);

		private k_ClientJobBase() { 
			mb_Pending = false; 
		 }

	   /// <summary>
	   /// Sets only the result; the error code and the mask keep their current values, which are 0
	   /// for a new job.
	   /// </summary>
	   protected void SetResult(e_Errors ae_Result)
		{
			mi_Result = (int)ae_Result;
		}

		protected void SetResult(int ai_Result)
		{
			mi_Result = ai_Result;
		}

		/// <summary>
		/// Passes an empty message on, so only the ErrorCode bit is added.
		/// </summary>
		protected void SetResult(e_Errors ae_Result, int ai_ErrorCode)
		{
			SetResult((int)ae_Result, ai_ErrorCode, string.Empty);
		}

		protected void SetResult(int ai_Result, int ai_ErrorCode)
		{
			SetResult(ai_Result, ai_ErrorCode, string.Empty);
		}

		protected void SetResult(e_Errors ae_Result, int ai_ErrorCode, string as_ErrorMsg)
		{
			SetResult((int)ae_Result, ai_ErrorCode, as_ErrorMsg);
		}

		/// <summary>
		/// Public so the runner can record an exception thrown by Execute. Mask bits are only ever
		/// added. For example, (33, 0x80004005, "x") gives Result 33, that code and mask 0x03. An
		/// empty message keeps the earlier message and its bit.
		/// </summary>
		public void SetResult(int ai_Result, int ai_ErrorCode, string as_ErrorMsg)
		{
			mi_Result = ai_Result;
			mi_ErrorCode = ai_ErrorCode;
			mi_ResultMask |= (int)e_ResultMask.ErrorCode;

			if (as_ErrorMsg != string.Empty)
			{
				ms_ErrorMsg = as_ErrorMsg;
				mi_ResultMask |= (int)e_ResultMask.ErrorMsg;
			}
		}

		/// <summary>
		/// The message is the system text that Win32Exception gives for the code.
		/// </summary>
		protected void SetSystemErrorResult(int ai_Result, int ai_ErrorCode)
		{
			mi_Result = ai_Result;
			mi_ErrorCode = ai_ErrorCode;
			mi_ResultMask |= (int)e_ResultMask.ErrorCode;
			ms_ErrorMsg = new Win32Exception(mi_ErrorCode).Message;
		}

		/// <summary>
		/// A new job has result 0, error code 0, no mask bits, timeout 0 and no callback; JobId
		/// stays null until the runner sets it.
		/// </summary>
		public k_ClientJobBase(string as_Name)
		{
			ms_Name = as_Name;
			mi_Result = 0;
			mi_ErrorCode = 0;
			mi_ResultMask = (int)e_ResultMask.ErrorNone;
			mi_TimeOut = 0;
			mk_JobCompleteCallback = null;
		}

		/// <summary>
		/// The jobs shown check this for null and skip reporting completion when it is unset.
		/// </summary>
		public void SetJobCompleteCallback(IJobCompleteCallback ak_JobCompleteCallback)
		{
			mk_JobCompleteCallback = ak_JobCompleteCallback;
		}

		/// <summary>
		/// Does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void Abort() { }

		public string JobId { get { return ms_JobId; } set { ms_JobId = value; } }
		public string Name { get { return ms_Name; } }
		public int Result { get { return mi_Result; } }
		public int ResultMask { get { return mi_ResultMask; } }
		public string ErrorMsg { get { return ms_ErrorMsg; } }
		public int ErrorCode { get { return mi_ErrorCode; } }
		public void SetAbortHandle(AutoResetEvent ak_Abort) { mk_Abort = ak_Abort; }
		public int TimeOut { get { return mi_TimeOut; } }
		/// <summary>
		/// The runner sets this to true before Execute, and OnJobComplete clears it.
		/// </summary>
		public bool Pending { get { return mb_Pending; } set { mb_Pending = value; } }
	}
}
