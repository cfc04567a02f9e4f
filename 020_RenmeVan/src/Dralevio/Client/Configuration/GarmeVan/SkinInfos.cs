using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Cache;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Catalogue of skins that merges locally installed ones with those offered by the online
    /// service. The merged list is built on first use and cached until ReloadAll.
    /// </summary>
    public class SkinInfos
    {
        public readonly string BaseDir;
        public readonly EndpointAddress ServiceEndPointAddress;
        List<SkinInfo> _allList;
        readonly CommandList _installCompletedList;

        public SkinInfos(string baseDir, string serviceEndPointUrl)
        {
            if (baseDir == null)
                throw new ArgumentNullException("baseDir");
            // A null URL falls back to a fixed default endpoint, so ServiceEndPointAddress is
            // always set after construction.
            if (serviceEndPointUrl == null)
                serviceEndPointUrl = "http://skins.example/skins/SkinInfo.asmx";
            BaseDir = baseDir;
            ServiceEndPointAddress = new EndpointAddress(serviceEndPointUrl);
            _installCompletedList = new CommandList();
        }

        internal IEnumerable<SkinInfo> AllList
        {
            get
            {
                // If LoadAll throws, nothing is cached: an empty list is returned and the next
                // access tries again. If only the online merge throws, the local-only list stays
                // cached until ReloadAll.
                if (_allList == null)
                {
                    try
                    {
                        IEnumerable<SkinInfo> localSkins = LocalSkinInfo.LoadAll(BaseDir);
                        // An existing List is reused as is, because the merge below extends it in
                        // place.
                        _allList = localSkins as List<SkinInfo> ?? new List<SkinInfo>(localSkins);
                        MergeOnlineSkins(_allList);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Could not read online skins: " + ex);
                    }
                }
                return _allList ?? new List<SkinInfo>();
            }
        }

        private void MergeOnlineSkins(List<SkinInfo> allList)
        {
            if (ServiceEndPointAddress == null)
                return;
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            binding.MessageEncoding=WSMessageEncoding.Text;
            binding.TextEncoding=System.Text.Encoding.UTF8;
            binding.AllowCookies=false;
            binding.TransferMode=TransferMode.Buffered;
            SkinInfoWebClent service = new SkinInfoWebClent(binding, ServiceEndPointAddress);
            List<OnlineSkinInfo> browserSkins;
            List<OnlineSkinInfo> startpageSkins;
            List<OnlineSkinInfo> touchscreenSkins;
            // All three queries must succeed. Any failure disposes the client and propagates, so
            // no partial online result is merged.
            try
            {
                browserSkins = service.GetSkins(SkinInfoType.Browser).ToList();
                startpageSkins = service.GetSkins(SkinInfoType.StartPage).ToList();
                touchscreenSkins = service.GetSkins(SkinInfoType.TouchScreen).ToList();
            }
            finally
            {
                if (service != null)
                    ((IDisposable)service).Dispose();
            }
            int currentVersion = 2048;
            // A zero MinVersion or MaxVersion means no bound on that side. With currentVersion
            // 2048, Min 0 and Max 1000 is dropped, while Min 2000 and Max 0 is kept.
            browserSkins.RemoveAll(x => x.MinVersion != 0 && x.MinVersion > currentVersion
                || x.MaxVersion != 0 && x.MaxVersion < currentVersion);
            startpageSkins.RemoveAll(x => x.MinVersion != 0 && x.MinVersion > currentVersion
                || x.MaxVersion != 0 && x.MaxVersion < currentVersion);
            touchscreenSkins.RemoveAll(x => x.MinVersion != 0 && x.MinVersion > currentVersion
                || x.MaxVersion != 0 && x.MaxVersion < currentVersion);
            foreach (SkinInfo skinInfo in allList)
            {
                List<OnlineSkinInfo> onlineSkinInfos;
                switch (skinInfo.Type)
                {
                    case SkinInfoType.Browser:
                        onlineSkinInfos = browserSkins;
                        break;

                    case SkinInfoType.StartPage:
                        onlineSkinInfos = startpageSkins;
                        break;

                    case SkinInfoType.TouchScreen:
                        onlineSkinInfos = touchscreenSkins;
                        break;

                    default:
                        continue;
                }
                // A local skin matches an online entry by Name or by DisplayName,
                // case-insensitively, and the first match wins.
                int index = onlineSkinInfos.FindIndex(s => ((string.Equals(s.Name, skinInfo.Name, StringComparison.OrdinalIgnoreCase) 
                || string.Equals(s.DisplayName, skinInfo.DisplayName, StringComparison.OrdinalIgnoreCase))));
                if (index != -1)
                {
                    OnlineSkinInfo onlineSkinInfo = onlineSkinInfos[index];
                    if (onlineSkinInfo.HasLanguages)
                    {
                        skinInfo.Languages = new int[0];
                    }
                    skinInfo.LoadFrom(onlineSkinInfo, false);
                    // Removing the matched entry means each online skin either updates one local
                    // skin or is appended below, never both.
                    onlineSkinInfos.RemoveAt(index);
                }
            }
            // The entries left over are online skins that are not installed locally. They are
            // appended after the local ones, grouped by type.
            allList.Capacity += browserSkins.Count + startpageSkins.Count + touchscreenSkins.Count;
            allList.AddRange(browserSkins);
            allList.AddRange(startpageSkins);
            allList.AddRange(touchscreenSkins);
        }

        public IList All
        {
            get { return AllList.ToArrayList(); }
        }

        public IList AllBrowser
        {
            get
            {                	
                // OrderBy is a stable sort, so installed skins come first and each group keeps the
                // merge order.
                return AllList.Where(skinInfo=>skinInfo.Type==SkinInfoType.Browser).OrderBy(x => x.IsInstalled ? 0 : 1).ToArrayList();
            }
        }

        public IList AllStartPage
        {
            get
            {                
                return AllList.Where(skinInfo=>skinInfo.Type==SkinInfoType.StartPage).OrderBy(x => x.IsInstalled ? 0 : 1).ToArrayList();
            }
        }

        public IList BrowserDesignInstalled
        {
            get
            {                
                // Touch-screen skins are excluded, and browser skins are listed before start-page
                // skins.
                return AllList.Where(skinInfo => skinInfo.Type != SkinInfoType.TouchScreen && skinInfo.IsInstalled).OrderBy(x => x.Type == SkinInfoType.Browser ? 0 : 1).ToArrayList();
            }
        }

        public IList BrowserDesignNotInstalled
        {
            get
            {                
                return AllList.Where(skinInfo => skinInfo.Type != SkinInfoType.TouchScreen && !skinInfo.IsInstalled).OrderBy(x => x.Type == SkinInfoType.Browser ? 0 : 1).ToArrayList();
            }
        }

        public IList AllTouchScreen
        {
            get
            {                
                return AllList.Where(skinInfo=>skinInfo.Type==SkinInfoType.TouchScreen).OrderBy(x => x.IsInstalled ? 0 : 1).ToArrayList();
            }
        }

        public IList AllInstalled
        {            
            get
            {                
                return AllList.Where(skinInfo=>skinInfo.IsInstalled).ToArrayList();
            }
        }

        public IList AllNotInstalled
        {
            get
            {                
                return AllList.Where(skinInfo=>!skinInfo.IsInstalled).ToArrayList();
            }
        }

        public SkinInfo GetSkin(string Name)
        {            
            // Matches Name exactly and case-sensitively. StartInstall also accepts DisplayName.
            return AllList.FirstOrDefault(skinInfo => skinInfo.Name == Name);
        }


        public void ReloadAll()
        {
            // The next AllList access rebuilds the list, including a new online query.
            _allList = null;
        }

        /// <summary>
        /// Event is raised when skin installation is completed
        /// </summary>
        public event Action InstallCompleted
        {
            add
            {
                _installCompletedList.Event += value;
            }
            remove
            {
                _installCompletedList.Event -= value;
            }
        }

        public void RemoveOnInstallCompleted(object value)
        {
            _installCompletedList.Remove(value);
        }

        public void AddOnInstallCompleted(object value)
        {
            _installCompletedList.Add(value);
        }

        public object OnInstallCompleted
        {
            set
            {
                _installCompletedList.OnEvent = value;
            }
        }

        public bool StartInstall(string name, [DefaultParameterValue(null), MarshalAs(UnmanagedType.IDispatch)] object callback)
        {
            // An unknown name throws. A skin with no download URL gives false without starting
            // anything.
            SkinInfo skinInfo = AllList.FirstOrDefault(s => s.Name == name || s.DisplayName == name);
            if (skinInfo == null)
                throw new ArgumentException("Skin with given name is not found");
            if (skinInfo.DownloadUrl == null)
                return false;
            Action<SkinInfo> installFunc = Install;
            // Install runs asynchronously on a pool thread. The callback travels as the async
            // state to OnAfterInstall.
            installFunc.BeginInvoke(skinInfo, OnAfterInstall, callback);
            return true;
        }

        private void OnAfterInstall(IAsyncResult result)
        {
            // The caller's callback is added only for this one completion and removed afterwards,
            // so it fires once.
            if (!result.IsCompleted)
                return;
            if (result.AsyncState != null)
                AddOnInstallCompleted(result.AsyncState);

            ReloadAll();
            // Reading AllList forces the rebuild now, so handlers run against the refreshed list.
            IEnumerable<SkinInfo> reloaded = AllList;

            _installCompletedList.Execute();
            _installCompletedList.RemoveDetachedObjects();

            if (result.AsyncState != null)
                RemoveOnInstallCompleted(result.AsyncState);
        }

        void Install(SkinInfo info)
        {
            // download skin
            if (info.DownloadUrl == null)
                throw new InvalidOperationException("Download url is not specified");
            string fileName;
            try
            {
                byte[] buffer = new byte[64*1024];
                WebRequest request = WebRequest.Create(info.DownloadUrl);
                // The file is named after the last segment of the URL path in the temp folder, and
                // an existing file with that name is overwritten.
                fileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(request.RequestUri.LocalPath) ?? Path.GetTempFileName());
                using (WebResponse webResponse = request.GetResponse())
                using (Stream stream = webResponse.GetResponseStream())
                {
                    if (stream != null)
                        using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            int num;
                            while ((num = stream.Read(buffer, 0, buffer.Length)) > 0)
                                fileStream.Write(buffer, 0, num);
                        }
                }
            }
            catch (Exception ex)
            {
                // A failed download ends here without running anything. OnAfterInstall still runs
                // and raises InstallCompleted.
                Trace.TraceWarning("Failed to download skin: " + ex);
                return;
            }

            // start installation
            try
            {
                using (Process process = Process.Start(fileName, "/S"))
                {
                    if (process != null)
                        process.WaitForExit(5 * 60 * 1000);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Failed to install skin: " + ex);
            }
        }
    }
}
