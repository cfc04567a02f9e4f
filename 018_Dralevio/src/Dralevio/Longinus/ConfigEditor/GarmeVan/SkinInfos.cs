using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using Dralevio.Client.Configuration;
using Dralevio.Client.Configuration.GarmeVan;
using Dralevio.Longinus.ConfigEditor.Common;

namespace Dralevio.Longinus.ConfigEditor.GarmeVan
{
	public class SkinInfos
	{
		private int SORT_DEFAULT;

		[DllImport("user32.dll", SetLastError = true)]
		public static extern int GetKeyboardLayoutList(int size, [Out][MarshalAs(UnmanagedType.LPArray)] IntPtr[] hkls);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		public static extern int GetLocaleInfo(int Locale, int LCType, [In][MarshalAs(UnmanagedType.LPWStr)] string lpLCData, int cchData);

		public SkinInfos(string baseDir, string serviceEndPointUrl)
		{
			if (baseDir == null)
				throw new ArgumentNullException("baseDir");
			if (serviceEndPointUrl == null)
				serviceEndPointUrl = "http://skinserver.example/skins/SkinInfo.asmx";

			BaseDir = baseDir;
			ServiceEndPointAddress = new EndpointAddress(serviceEndPointUrl);

			_installCompletedList = new CommandList();
		}

		internal IEnumerable<SkinInfo> AllList
		{
			get
			{
				// The list loads lazily. If the online merge throws, the local list assigned above
				// stays cached without online data. If the local load throws, an empty list is
				// returned and the next access retries.
				if (_allList == null)
					try
					{
						var skins = LocalSkinInfo.LoadAll(BaseDir);
						_allList = skins as List<SkinInfo> ?? new List<SkinInfo>(skins);

						var touchSkins = _allList.Where(s => s.Type == SkinInfoType.TouchScreen).ToArrayList();
						foreach (TouchScreenSkinInfo touchInfo in touchSkins)
						{
							int[] languages = touchInfo.Languages;
						}
						MergeOnlineSkins(_allList);
					}
					catch (Exception ex)
					{
						Trace.TraceWarning("Could not read online skins: " + ex);
					}
				return _allList ?? new List<SkinInfo>();
			}
		}

		private void MergeOnlineSkins(List<SkinInfo> allList)
		{
			var binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
			binding.MessageEncoding = WSMessageEncoding.Text;
			binding.TextEncoding = Encoding.UTF8;
			binding.AllowCookies = false;
			binding.TransferMode = TransferMode.Buffered;

			List<OnlineSkinInfo> browserList;
			List<OnlineSkinInfo> startPageList;
			List<OnlineSkinInfo> touchScreenList;
			using (var client = new SkinInfoWebClent(binding, ServiceEndPointAddress))
			{
				browserList = client.GetSkins(SkinInfoType.Browser).ToList();
				startPageList = client.GetSkins(SkinInfoType.StartPage).ToList();
				touchScreenList = client.GetSkins(SkinInfoType.TouchScreen).ToList();
			}

			foreach (SkinInfo skinInfo in allList)
			{
				List<OnlineSkinInfo> onlineList;
				switch (skinInfo.Type)
				{
					case SkinInfoType.Browser:
						onlineList = browserList;
						break;

					case SkinInfoType.StartPage:
						onlineList = startPageList;
						break;

					case SkinInfoType.TouchScreen:
						onlineList = touchScreenList;
						break;

					default:
						continue;
				}

				// Matches by Name or DisplayName, ignoring case. The matched online entry is
				// removed, so it can update only one local skin and is not appended again below.
				int index = onlineList.FindIndex(s =>
					string.Equals(s.Name, skinInfo.Name, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(s.DisplayName, skinInfo.DisplayName, StringComparison.OrdinalIgnoreCase));
				if (index != -1)
				{
					OnlineSkinInfo onlineInfo = onlineList[index];
					if (onlineInfo.HasLanguages)
						skinInfo.Languages = new int[0];
					skinInfo.LoadFrom(onlineInfo, false);
					onlineList.RemoveAt(index);
				}
			}

			// Capacity is grown once before the three appends.
			allList.Capacity += browserList.Count + startPageList.Count + touchScreenList.Count;
			allList.AddRange(browserList);
			allList.AddRange(startPageList);
			allList.AddRange(touchScreenList);
		}

		public IList All
		{
			get { return AllList.ToArrayList(); }
		}

		public IList AllBrowser
		{
			get { return AllList.Where(skinInfo => skinInfo.Type == SkinInfoType.Browser).ToArrayList(); }
		}

		public IList AllStartPage
		{
			get { return AllList.Where(skinInfo => skinInfo.Type == SkinInfoType.StartPage).ToArrayList(); }
		}

		public IList AllTouchScreen
		{
			get { return AllList.Where(skinInfo => skinInfo.Type == SkinInfoType.TouchScreen).ToArrayList(); }
		}

		public IList AllInstalled
		{
			get { return AllList.Where(skinInfo => skinInfo.IsInstalled).ToArrayList(); }
		}

		public IList AllNotInstalled
		{
			get { return AllList.Where(skinInfo => !skinInfo.IsInstalled).ToArrayList(); }
		}

		public SkinInfo GetSkin(string name)
		{
			// Looks up by Name only, case-sensitive, unlike StartInstall.
			return AllList.FirstOrDefault(skinInfo => skinInfo.Name == name);
		}

		public void ReloadAll()
		{
			// The next AllList access reads the disk and the service again.
			_allList = null;
		}

		public readonly string BaseDir;
		public readonly EndpointAddress ServiceEndPointAddress;

		private List<SkinInfo> _allList;

		readonly CommandList _installCompletedList;

		public event Action InstallCompleted
		{
			add { _installCompletedList.Event += value; }
			remove { _installCompletedList.Event -= value; }
		}

		public void RemoveOnInstallCompleted(object value)
		{
			_installCompletedList.Remove(value);
		}

		public void AddOnInstallCompleted(object value)
		{
			_installCompletedList.Add(value);
		}

		int LOCALE_SLANGUAGE = 2;
		int SUBLANG_DEFAULT = 1;

		public string IsTouchscreenLanguagesInstalled(string name)
		{
			string installlangauges = "";
			var skinInfo = AllList.FirstOrDefault(s => s.Name == name || s.DisplayName == name);
			var touchSkinInfo = (LocalSkinInfo)skinInfo;

			if (touchSkinInfo == null || touchSkinInfo.isMultilanguage)
				return "";

			var missingList = new List<int>();
			int[] langs = touchSkinInfo.Languages;
			// A size of 0 returns only the layout count. The second call fills a buffer of that
			// size.
			int langCount = GetKeyboardLayoutList(0, null);
			var hkls = new IntPtr[langCount];
			GetKeyboardLayoutList(langCount, hkls);

			for (int i = 0; i < langs.Length; i++)
			{
				// A zero entry ends the check and reports nothing missing.
				if (langs[i] == 0)
					return "";
				if (!TestLanguage(langs[i], hkls, langCount))
					missingList.Add(langs[i]);
			}

			if (missingList.Count > 0)
			{
				foreach (int lang in missingList)
				{
					int curlang = lang;
					if (curlang <= 1023)
						curlang = MAKELANGID(curlang, SUBLANG_DEFAULT);

					int dwLocaleID = MAKELCID(curlang, SORT_DEFAULT);
					// With a null buffer the call returns the required length in characters. That
					// length sizes the buffer for the second call.
					int cchLCData = GetLocaleInfo(dwLocaleID, LOCALE_SLANGUAGE, null, 0);
					string lpLCData = new String(' ', cchLCData); ;
					GetLocaleInfo(dwLocaleID, LOCALE_SLANGUAGE, lpLCData, cchLCData);
					// Each name's terminating null becomes a line break in the HTML-style result.
					installlangauges += lpLCData.Replace("\0", "<br/>");
				}
				return installlangauges;
			}
			return "";
		}

		private bool TestLanguage(int LangID, IntPtr[] OldLayoutList, int OldLayoutCount)
		{
			int NewLayoutID;

			if (LangID <= 0)
				return true;

			// IDs of 1023 or less are plain language numbers and get sublanguage 1 in bits 10 and
			// up, the same value MAKELANGID(id, SUBLANG_DEFAULT) builds. For example, 7 becomes
			// 1024 | 7 = 1031. Larger IDs are used unchanged.
			if (LangID > 1023)
				NewLayoutID = LangID;
			else
				NewLayoutID = (1024 | LangID);


			for (int i = 0; i < OldLayoutCount; i++)
			{
				// Only the low 16 bits of each keyboard layout handle are compared with the
				// language ID.
				if (((int)OldLayoutList[i] & 0xffff) == NewLayoutID)
				{
					return true;
				}
			}
			return false;
		}
		private int MAKELCID(int lgid, int srtid)
		{
			return ((srtid) << 16) | (lgid);
		}
		private int MAKELANGID(int p, int s)
		{
			return ((s) << 10) | (p);
		}
		public object OnInstallCompleted
		{
			set { _installCompletedList.OnEvent = value; }
		}

		public bool StartInstall(string name, [Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.IDispatch)] object callback)
		{
			var skinInfo = AllList.FirstOrDefault(s => s.Name == name || s.DisplayName == name);
			if (skinInfo == null)
				throw new ArgumentException("Skin with given name is not found");

			if (skinInfo.DownloadUrl == null)
				return false;

			Action<SkinInfo> actionInstall = Install;
			// Once rewritten, the URL no longer contains the old prefix, so repeated calls leave
			// it unchanged. The change is stored on the skin object.
			skinInfo.DownloadUrl = skinInfo.DownloadUrl.Replace("http://www.skinserver.example/Download/Skins/", "http://www.skinserver.example/Download/Skins8/");
			// Install runs asynchronously, and OnAfterInstall then runs on that worker thread, not
			// the caller's.
			actionInstall.BeginInvoke(skinInfo, OnAfterInstall, callback);
			return true;
		}
		private void OnAfterInstall(IAsyncResult result)
		{
			if (!result.IsCompleted)
				return;

			// The caller's callback is registered only for this completion and is removed again
			// afterwards.
			if (result.AsyncState != null)
				AddOnInstallCompleted(result.AsyncState);

			// The cache is reloaded before handlers run, so IsInstalled reflects the new files.
			ReloadAll();
			var list = AllList;

			_installCompletedList.Execute();
			_installCompletedList.RemoveDetachedObjects();

			if (result.AsyncState != null)
				RemoveOnInstallCompleted(result.AsyncState);
		}

		private void Install(SkinInfo info)
		{
			if (info.DownloadUrl == null)
				throw new InvalidOperationException("Download url is not specified");

			string tempFile;
			try
			{
				var buffer = new byte[65536];
				var request = WebRequest.Create(info.DownloadUrl);

				// copy to temporary file
				tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(request.RequestUri.LocalPath) ?? Path.GetTempFileName());
				using (WebResponse response = request.GetResponse())
				using (Stream webAxeStream = response.GetResponseStream())
				{
					if (webAxeStream != null)
						using (var fileStream = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.Read))
						{
							int readCount;
							while ((readCount = webAxeStream.Read(buffer, 0, buffer.Length)) > 0)
								fileStream.Write(buffer, 0, readCount);
						}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceWarning("Failed to download skin: " + ex);
				// Download failures are only traced. Install still returns normally, so completion
				// handlers still fire.
				return;
			}

			try
			{
				using (Process p = Process.Start(tempFile, "/S"))
				{
					// Wait 5 minutes:
					if (p != null)
						p.WaitForExit(5 * 60000);
				}
			}
			catch (Exception ex)
			{
				Trace.TraceWarning("Failed to install skin: " + ex);
			}
		}
	}
}
