using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using MSXML2;
using System.Security.Cryptography;
using System.IO;
using GarmeVanRuntimeLib;

namespace SiteRemoteDll
{
	/// <summary>
	/// Switches GarmeVan to another configuration, either an existing file or XML text written to
	/// a new file. Every exit path calls the completion callback exactly once.
	/// </summary>
	class k_ChangeConfigJob : k_ClientJobBase
	{
		public k_ChangeConfigJob()
			: base("ChangeConfig")
		{

		}

		public override void Execute(Dictionary<string, string> ak_Arguments, IGarmeVan ak_GarmeVan)
		{
			if (ak_GarmeVan == null)
			{
				SetResult(e_Errors.eNoGarmeVan);
				if (mk_JobCompleteCallback != null)
					mk_JobCompleteCallback.OnJobComplete(this);
				return;
			}

			var k_GarmeVan = ak_GarmeVan as IGarmeVan4;
			if (k_GarmeVan == null)
			{
				// The code is E_NOINTERFACE; the job needs IGarmeVan4 to reach the start
				// settings.
				SetResult(e_Errors.eCommandFailed, unchecked((int)0x80004002L), "Can't query IGarmeVan4 interface");
				if (mk_JobCompleteCallback != null)
					mk_JobCompleteCallback.OnJobComplete(this);
				return;
			}

			string s_NewConfig;

			// ConfigPath wins when both arguments are given; environment variables in it are
			// expanded first.
			if (ak_Arguments.ContainsKey("ConfigPath"))
			{
				s_NewConfig = System.Environment.ExpandEnvironmentVariables(ak_Arguments["ConfigPath"]);

				if (string.IsNullOrEmpty(s_NewConfig) || !System.IO.File.Exists(s_NewConfig))
				{
					SetResult(e_Errors.eFileNotFound);
					if (mk_JobCompleteCallback != null)
						mk_JobCompleteCallback.OnJobComplete(this);
					return;
				}
			}
			else if (ak_Arguments.ContainsKey("ConfigText"))
			{
				var k_Config = new DOMDocument30Class();
				try
				{
					// Parse errors from loadXML are not guaranteed to throw, so a false result is
					// turned into an exception and reported here as well.
					if (!k_Config.loadXML(ak_Arguments["ConfigText"]))
						throw new COMException("Xml error", k_Config.parseError.errorCode);
				}
				catch (Exception e)
				{
					if (e is COMException)
						SetResult(e_Errors.eInvalidCommand, ((COMException)e).ErrorCode, "Xml error");
					else
						SetResult(e_Errors.eInvalidCommand);
					if (mk_JobCompleteCallback != null)
						mk_JobCompleteCallback.OnJobComplete(this);
					return;
				}

				var k_SkXml = k_GarmeVan.XML as IGarmeVanXML;
				if (k_SkXml == null)
				{
					SetResult(e_Errors.eCommandFailed, unchecked((int)0x80004002L), "Can't query IGarmeVanXML interface");
					if (mk_JobCompleteCallback != null)
						mk_JobCompleteCallback.OnJobComplete(this);
					return;
				}

				var s_ConfigFolder = System.IO.Path.Combine(ak_GarmeVan.GarmeVanDirectory, "Config");
				// A sortable timestamp such as 2024-01-02T03:04:05 becomes
				// Remote2024-01-02T03_04_05.skcfg, because ':' is not allowed in file names. Two
				// jobs in the same second write to the same name.
				var s_ConfigName = string.Format("Remote{0}.skcfg", System.DateTime.Now.ToString("s"));
				s_ConfigName = s_ConfigName.Replace(':', '_');

				s_NewConfig = System.IO.Path.Combine(s_ConfigFolder, s_ConfigName);

				try
				{
					k_SkXml.SaveDocument(s_NewConfig, k_Config);
				}
				catch (Exception e)
				{
					SetResult(e_Errors.eCommandFailed, unchecked((int)0x80004005L), "Can't save config: " + e.Message);
					if (mk_JobCompleteCallback != null)
						mk_JobCompleteCallback.OnJobComplete(this);
					return;
				}
			}
			else
			{
				SetResult(e_Errors.eIncompleteJobInfo);
				if (mk_JobCompleteCallback != null)
					mk_JobCompleteCallback.OnJobComplete(this);
				return;
			}

			var k_StartSettings = k_GarmeVan.StartSettings as IStartSettings2;
			if (k_StartSettings == null)
			{
				SetResult(e_Errors.eCommandFailed, unchecked((int)0x80004002L), "Can't query IStartSettings2 interface");
				if (mk_JobCompleteCallback != null)
					mk_JobCompleteCallback.OnJobComplete(this);
				return;
			}

			try
			{
				// The new path only takes effect after a restart; the jobs thread queues
				// GarmeVan.Restart after a successful config job.
				k_StartSettings.ConfigPath = s_NewConfig;
			}
			catch (Exception e)
			{
				SetResult(e_Errors.eCommandFailed, unchecked((int)0x80004005L), "Can't set new configuration path: " + e.Message);
			}

			if (mk_JobCompleteCallback != null)
				mk_JobCompleteCallback.OnJobComplete(this);
		}
	}
}
