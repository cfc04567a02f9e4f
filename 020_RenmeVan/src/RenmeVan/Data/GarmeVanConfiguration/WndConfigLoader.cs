/*
 * Reads an XML file of window rules, grouped by language and then by version, and replays those
 * rules to build or update a client's window list. LoadFile parses the file into an in-memory map.
 * Each language in it holds versions, and each version holds add entries, delete entries and
 * sub-window change entries. The private AddCountryToWindowMap applies every version newer than a
 * given number to a shared list of copies. The public methods call it from -1 to build the full
 * configuration, or from the client's recorded versions to find what changed. LangData entries
 * carry the version numbers, and the methods read and overwrite them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class WndConfigLoader
    {
        /// <summary>
        /// Sets how an entry acts on replay. Add appends a window, Delete removes windows by id,
        /// and ChangeSubWindows edits the sub-windows of a window that is already in the list.
        /// </summary>
        public enum WndConfEntryType
        {
            Add,
            Delete,
            ChangeSubWindows
        }

        public class WndConfWindow : WindowData
        {
            public WndConfWindow(WndConfEntryType type)
            {
                Type = type;
            }

            /// <summary>
            /// Left out of Newtonsoft.Json output, so a serialized entry does not record whether it
            /// was an add, a delete or a sub-window change.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public WndConfEntryType Type { get; set; }
            /// <summary>
            /// Every subwindow item must be a WndConfSubWindow, or Cast throws InvalidCastException
            /// during enumeration. The loader and the copy helpers add only WndConfSubWindow items.
            /// </summary>
            public IEnumerable<WndConfSubWindow> GetSubWindows()
            {
                return subwindow.Cast<WndConfSubWindow>();
            }      
            
            /// <summary>
            /// Compares content, not identity. id, langid and Type are ignored, so entries with
            /// different ids or languages but the same fields count as equal. Sub-windows must
            /// match pairwise in the same order, so the lists [A,B] and [B,A] differ.
            /// </summary>
            public static bool Equals(WindowData wnd, WindowData otherWnd)
            {
                if (ReferenceEquals(wnd, otherWnd))
                {
                    return true;
                }
                else if (wnd == null || otherWnd == null || (wnd.subwindow.Count != otherWnd.subwindow.Count))
                {
                    return false;
                }

                for (int i = 0; i < wnd.subwindow.Count; ++i)
                {
                    if (!WndConfSubWindow.Equals(wnd.subwindow[i], otherWnd.subwindow[i]))
                    {
                        return false;
                    }
                }

                return wnd.name == otherWnd.name && wnd.className == otherWnd.className &&  wnd.action == otherWnd.action &&
                    wnd.enumsubwindows == otherWnd.enumsubwindows && wnd.closeonscreensaver == otherWnd.closeonscreensaver && 
                    wnd.killprocess == otherWnd.killprocess && wnd.secure == otherWnd.secure &&
                    wnd.closetype == otherWnd.closetype && wnd.closecommandid == otherWnd.closecommandid;
            }
        }

        public class WndConfSubWindow : SubwindowData
        {
            public WndConfSubWindow(WndConfEntryType type)
            {
                Type = type;
            }

            [Newtonsoft.Json.JsonIgnore]
            public WndConfEntryType Type { get; set; }

            /// <summary>
            /// Matches on name, className and controlid only. The sub-window id and Type play no
            /// part.
            /// </summary>
            public static new bool Equals(SubwindowData subWnd, SubwindowData otherSubWnd)
            {
                if (ReferenceEquals(subWnd, otherSubWnd))
                {
                    return true;
                }
                else if (subWnd == null || otherSubWnd == null)
                {
                    return false;
                }

                return subWnd.name == otherSubWnd.name && subWnd.className == otherSubWnd.className && subWnd.controlid == otherSubWnd.controlid;
            }
        }
        
        /// <summary>
        /// Builds a fresh map and assigns it to mk_ConfigMap only after the whole file has parsed.
        /// Any exception is swallowed and the previous map stays in use. Examples are a missing
        /// file, malformed XML, or a FormatException from int.Parse, bool.Parse or byte.Parse.
        /// </summary>
        public void LoadFile(string filename)
        {
            try
            {
                List<WndConfCountry> newConfigMap = new List<WndConfCountry>();

                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                XmlElement root = doc.DocumentElement;

                // Only child nodes named country are read, and every other node at this level is
                // skipped.
                foreach (XmlNode countryNode in root.ChildNodes)
                {
                    if (countryNode.Name == "country")
                    {
                        WndConfCountry newCountry = new WndConfCountry();

                        // A country node without a version attribute files its entries under
                        // version 0.
                        int currentVersionNumber = 0;
                        if (countryNode.Attributes != null)
                        {
                            if (countryNode.Attributes["id"] != null)
                            {
                                // The value is parsed as int and then narrowed to ushort, so the
                                // stored id lies in 0..65535.
                                newCountry.LanguageId = (ushort)int.Parse(countryNode.Attributes["id"].Value);
                            }
                            if (countryNode.Attributes["version"] != null)
                            {
                                currentVersionNumber = int.Parse(countryNode.Attributes["version"].Value);
                            }
                            if (countryNode.Attributes["name"] != null)
                            {
                                newCountry.CountryName = countryNode.Attributes["name"].Value;
                            }
                        }

                        // Country nodes with the same id merge into one language, and nodes with
                        // the same version merge into one version entry. The name of the first
                        // such node is kept.
                        var existingCountry = newConfigMap.FirstOrDefault(country => country.LanguageId == newCountry.LanguageId);
                        if (existingCountry == null)
                        {
                            newConfigMap.Add(existingCountry = newCountry);
                        }

                        var lastCountry = existingCountry.VersionList.FirstOrDefault(version => version.VersionNumber == currentVersionNumber);
                        if (lastCountry == null)
                        {
                            existingCountry.VersionList.Add(lastCountry = new WndConfVersion() { VersionNumber = currentVersionNumber });
                        }

                        foreach (XmlNode versionNode in countryNode.ChildNodes)
                        {
                            switch (versionNode.Name)
                            {
                                case "add":
                                    WndConfWindow windowItem = new WndConfWindow(WndConfEntryType.Add);
                                    windowItem.langid = existingCountry.LanguageId;
                                    if (versionNode.Attributes != null && versionNode.Attributes["id"] != null)
                                    {
                                        windowItem.id = int.Parse(versionNode.Attributes["id"].Value);
                                    }

                                    // Unknown child elements are ignored. If a child element
                                    // appears twice, the later one overwrites the earlier one.
                                    foreach (XmlNode node in versionNode.ChildNodes)
                                    {
                                        switch (node.Name)
                                        {
                                            case "class":
                                                windowItem.className = node.InnerText;
                                                break;
                                            case "title":
                                                windowItem.name = node.InnerText;
                                                break;
                                            case "action":
                                                // byte.Parse throws for text outside 0..255, and
                                                // that aborts the whole load.
                                                windowItem.action = (WindowData.WndAction)byte.Parse(node.InnerText);
                                                break;
                                            case "close-on-screensaver":
                                                windowItem.closeonscreensaver = bool.Parse(node.InnerText);
                                                break;
                                            case "force-kill":
                                                windowItem.killprocess = bool.Parse(node.InnerText);
                                                break;
                                            case "enum-subwindows":
                                            // Both element names write enumsubwindows, so when
                                            // both appear the later one wins.
                                            case "all-subwindows-must-match":
                                                windowItem.enumsubwindows = int.Parse(node.InnerText);
                                                break;
                                            case "secure":
                                                windowItem.secure = bool.Parse(node.InnerText);
                                                break;
                                            case "close-type":
                                                windowItem.closetype = (WindowData.CloseType)byte.Parse(node.InnerText);
                                                break;
                                            case "close-command-id":
                                                windowItem.closecommandid = int.Parse(node.InnerText);
                                                break;
                                        }
                                    }

                                    lastCountry.WindowList.Add(windowItem);
                                    break;

                                // A delete entry sets only id and langid, and the remaining fields
                                // keep their defaults.
                                case "delete":
                                    WndConfWindow deletedWindowItem = new WndConfWindow(WndConfEntryType.Delete);
                                    deletedWindowItem.langid = existingCountry.LanguageId;
                                    if (versionNode.Attributes != null && versionNode.Attributes["id"] != null)
                                    {
                                        deletedWindowItem.id = int.Parse(versionNode.Attributes["id"].Value);
                                    }
                                    lastCountry.WindowList.Add(deletedWindowItem);
                                    break;

                                case "subwindows":
                                    {
                                        // A subwindows node without a parent attribute targets
                                        // window id 0.
                                        int parentId = 0;
                                        if (versionNode.Attributes != null && versionNode.Attributes["parent"] != null)
                                        {
                                            parentId = int.Parse(versionNode.Attributes["parent"].Value);
                                        }
                                        // The parent is searched only in the current version,
                                        // among entries of any Type. Sub-windows for a window
                                        // added or deleted in this same version are therefore
                                        // attached to that entry itself.
                                        var windowData = lastCountry.WindowList.FirstOrDefault(window => window.id == parentId);
                                        if (windowData == null)
                                        {
                                            // If this version has no entry for the parent, a
                                            // ChangeSubWindows entry is created. It takes its name
                                            // and class from the first version in VersionList with
                                            // that id, following the order in which versions first
                                            // appeared in the file so far, not the highest number.
                                            windowData = new WndConfWindow(WndConfEntryType.ChangeSubWindows) { langid = existingCountry.LanguageId, id = parentId };
                                            foreach (var version in existingCountry.VersionList)
                                            {
                                                var baseVersion = version.WindowList.FirstOrDefault(window => window.id == parentId);
                                                if (baseVersion != null)
                                                {
                                                    windowData.name = baseVersion.name;
                                                    windowData.className = baseVersion.className;
                                                    break;
                                                }
                                            }
                                            lastCountry.WindowList.Add(windowData);
                                        }                                        

                                        foreach (XmlNode node in versionNode.ChildNodes)
                                        {                                         
                                            switch (node.Name)
                                            {
                                                case "add":
                                                    WndConfSubWindow subWindowItem = new WndConfSubWindow(WndConfEntryType.Add);
                                                    if (node.Attributes != null && node.Attributes["id"] != null)
                                                    {
                                                        subWindowItem.id = int.Parse(node.Attributes["id"].Value);
                                                    }
                                                    foreach (XmlNode subNode in node.ChildNodes)
                                                    {
                                                        switch (subNode.Name)
                                                        {
                                                            case "class":
                                                                subWindowItem.className = subNode.InnerText;
                                                                break;
                                                            case "title":
                                                                subWindowItem.name = subNode.InnerText;
                                                                break;
                                                            case "control-id":
                                                                subWindowItem.controlid = int.Parse(subNode.InnerText);
                                                                break;
                                                        }
                                                    }
                                                    // Sub-window adds and deletes keep their file order,
                                                    // and replay processes them in that sequence.
                                                    windowData.subwindow.Add(subWindowItem);
                                                    break;

                                                case "delete":
                                                    WndConfSubWindow deleteSubWindowItem = new WndConfSubWindow(WndConfEntryType.Delete);
                                                    if (node.Attributes != null && node.Attributes["id"] != null)
                                                    {
                                                        deleteSubWindowItem.id = int.Parse(node.Attributes["id"].Value);
                                                    }
                                                    windowData.subwindow.Add(deleteSubWindowItem);
                                                    break;
                                            }
                                        }
                                    }                               
                                    break;
                            }
                        }
                    }
                }
                mk_ConfigMap = newConfigMap;
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Starts empty, so before a successful LoadFile every language is unknown.
        /// GetHighestLangVersion then returns -1, and the replay helper returns false.
        /// </summary>
        private List<WndConfCountry> mk_ConfigMap = new List<WndConfCountry>();

        private class WndConfCountry
        {
            public WndConfCountry()
            {
                VersionList = new List<WndConfVersion>();
            }

            public string CountryName { get; set; }
            public int LanguageId { get; set; }
            /// <summary>
            /// Versions are kept in the order they first appear in the file, not sorted. Each
            /// country that LoadFile builds gets at least one version.
            /// </summary>
            public List<WndConfVersion> VersionList { get; set; }
        }

        private class WndConfVersion
        {
            public WndConfVersion()
            {
                WindowList = new List<WndConfWindow>();
            }

            public int VersionNumber { get; set; }
            public List<WndConfWindow> WindowList { get; set; }
        }

        /// <summary>
        /// Makes a deep copy that includes the sub-windows, so replay results can be edited, as
        /// NeedConfigUpdate does, while the loaded map stays as it is.
        /// </summary>
        private static WndConfWindow CopyWindow(WndConfWindow source)
        {
            WndConfWindow copy = new WndConfWindow(source.Type)
            {
                id = source.id,
                langid = source.langid,
                name = source.name,
                className = source.className,
                action = source.action,
                enumsubwindows = source.enumsubwindows,
                closeonscreensaver = source.closeonscreensaver,
                killprocess = source.killprocess,
                secure = source.secure,
                closetype = source.closetype,
                closecommandid = source.closecommandid
            };
            copy.subwindow.AddRange(source.GetSubWindows().Select(CopySubWindow));
            return copy;
        }

        private static WndConfSubWindow CopySubWindow(WndConfSubWindow source)
        {
            return new WndConfSubWindow(source.Type)
            {
                id = source.id,
                name = source.name,
                className = source.className,
                controlid = source.controlid
            };
        }

        /// <summary>
        /// Appends to ak_NewWindowMap the effect of every version of languageId numbered above
        /// version, in VersionList order, and returns false for an unknown language. For example,
        /// with versions 1, 2 and 3 and version 1, versions 2 and 3 are replayed. With -1, every
        /// version numbered 0 or more is replayed. When mustAddDeleted is set, a window delete or
        /// sub-window delete that removes nothing is kept as an entry.
        /// </summary>
        private bool AddCountryToWindowMap(int languageId, int version, List<WndConfWindow> ak_NewWindowMap, bool mustAddDeleted = false)
        {
            var existingCountry = mk_ConfigMap.FirstOrDefault(country => country.LanguageId == languageId);
            if (existingCountry != null)
            {
                foreach (WndConfVersion version_it in existingCountry.VersionList)
                {
                    //add data, which is not in the client data list
                    if (version_it.VersionNumber > version)
                    {
                        foreach (WndConfWindow windowItem in version_it.WindowList)
                        {
                            switch (windowItem.Type)
                            {
                                case WndConfEntryType.Add:
                                    {
                                        ak_NewWindowMap.Add(CopyWindow(windowItem));
                                        break;
                                    }
                                case WndConfEntryType.ChangeSubWindows:
                                    {
                                        // The target is matched by id alone. When the list already
                                        // holds windows of several languages, the change goes to
                                        // the first window with that id, whatever its langid.
                                        WndConfWindow t_window = ak_NewWindowMap.FirstOrDefault(window => window.id == windowItem.id);
                                        if (t_window != null)
                                        {
                                            foreach (var subWindowData in windowItem.GetSubWindows())
                                            {
                                                switch (subWindowData.Type)
                                                {
                                                    case WndConfEntryType.Add:
                                                        {
                                                            // The sub-window objects are copied, so edits of the
                                                            // built list leave the loaded map as it is.
                                                            t_window.subwindow.Add(CopySubWindow(subWindowData));
                                                            break;
                                                        }
                                                    case WndConfEntryType.Delete:
                                                        {
                                                            // RemoveAll drops every sub-window with that id and
                                                            // returns how many it removed. A result of 0 means
                                                            // the target sub-window was not in this window.
                                                            if (t_window.subwindow.RemoveAll(subWindow => subWindow.id == subWindowData.id) == 0)
                                                            {
                                                                if (mustAddDeleted)
                                                                {
                                                                    t_window.subwindow.Add(CopySubWindow(subWindowData));
                                                                }                                                                
                                                            }
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no target in the list, the change entry itself
                                            // is copied in and keeps Type ChangeSubWindows.
                                            ak_NewWindowMap.Add(CopyWindow(windowItem));
                                        }
                                        break;
                                    }
                                case WndConfEntryType.Delete:
                                    {
                                        // Removes all windows with that id, whatever their
                                        // language.
                                        if (ak_NewWindowMap.RemoveAll(window => window.id == windowItem.id) == 0)
                                        {
                                            if (mustAddDeleted)
                                            {
                                                ak_NewWindowMap.Add(CopyWindow(windowItem));
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds one language from scratch. It replays all versions of the language and appends only
        /// those windows that have no content-equal entry in windowManagerList, where ids and
        /// languages are not compared. It then records the language with its highest version, or -1
        /// when the map does not know it.
        /// </summary>
        public void AddCountryToWindowMap(int languageId, ICollection<LangData> languageList, ICollection<WindowData> windowManagerList)
        {
            List<WndConfWindow> addWindowVec = new List<WndConfWindow>();
            AddCountryToWindowMap(languageId, -1, addWindowVec);

            var version = GetHighestLangVersion(languageId);
            foreach (WindowData windowItem in addWindowVec)
            {
                if (!windowManagerList.Any(windowData => WndConfWindow.Equals(windowData, windowItem)))
                {
                    windowManagerList.Add(windowItem);
                }
            }
            LangData newCountry = new LangData() { id = languageId, version = version };
            languageList.Add(newCountry);
        }

        /// <summary>
        /// Replays every version of each language into one shared list. A later language's deletes
        /// and sub-window changes can therefore hit an earlier language's window that has the same
        /// id. Each LangData passed in has its version overwritten with the highest known version,
        /// or -1 for an unknown language.
        /// </summary>
        public List<WindowData> CreateCurrentWndMgrCfg(IEnumerable<LangData> languageList)
        {
            List<WndConfWindow> addWindowVec = new List<WndConfWindow>();
            foreach (LangData country in languageList)
            {
                AddCountryToWindowMap(country.id, -1, addWindowVec);
                country.version = GetHighestLangVersion(country.id);
            }
            // List.Sort is not stable, so windows that share an id may come out in any relative
            // order.
            addWindowVec.Sort((x, y) => x.id.CompareTo(y.id));
            return addWindowVec.ConvertAll(windowItem => (WindowData)windowItem );
        }

        /// <summary>
        /// Collects only what came after each language's recorded version. Setting mustAddDeleted
        /// keeps deletes that found nothing in this list.
        /// </summary>
        private List<WndConfWindow> CreateDiffToCurVersion(IEnumerable<LangData> languageList)
        {
            List<WndConfWindow> addWindowVec = new List<WndConfWindow>();
            foreach (LangData country in languageList)
            {
                AddCountryToWindowMap(country.id, country.version, addWindowVec, true );
            }
            return addWindowVec;
        }

        private int GetHighestLangVersion(int languageId)
        {
            // Stays -1 for a language missing from the map, which is lower than any version
            // numbered 0 or above.
            int maxVersion = -1;
            var existsingCountory = mk_ConfigMap.FirstOrDefault(country => country.LanguageId == languageId);
            if (existsingCountory != null)
            {
                var maxItem = existsingCountory.VersionList.Max(country => country.VersionNumber);
                foreach (WndConfVersion versionItem in existsingCountory.VersionList)
                {
                    if (versionItem.VersionNumber > maxVersion)
                    {
                        maxVersion = versionItem.VersionNumber;
                    }
                }
            }
            return maxVersion;
        }

        public List<LangData> GetLangList()
        {
            // Max needs at least one version, and every country that LoadFile builds has one.
            return mk_ConfigMap.ConvertAll(countryItem => new LangData() { id = countryItem.LanguageId, version = countryItem.VersionList.Max(versionItem => versionItem.VersionNumber) });
        }

        /// <summary>
        /// Returns false as soon as any language has a known version above the client's. An unknown
        /// language gives -1 and is never newer, and an empty list counts as up to date.
        /// </summary>
        public bool IsLangListUpToDate(IEnumerable<LangData> languageList)
        {
            foreach (LangData languageData in languageList)
            {
                long version = GetHighestLangVersion(languageData.id);
                if (version > languageData.version)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only when the client is current. Each client window with id -1 and langid 0 whose
        /// content equals a configured window is swapped for that configured window, which is added
        /// at most once. For example, two such windows equal to window 5 of language 7 are both
        /// removed, and window 5 of language 7 is added once unless it is already there.
        /// </summary>
        public void MergeEqualCustomDefs(List<WindowData> windowList, IEnumerable<LangData> langList)
        {
            if (!IsLangListUpToDate(langList))
                return;

            // CreateCurrentWndMgrCfg also rewrites each LangData version in langList to the
            // highest known version.
            List<WindowData> currentCfg = CreateCurrentWndMgrCfg(langList);
            foreach (WindowData tempWindow in currentCfg)
            {
                // FindAll returns a separate list, so removing from windowList inside the inner
                // loop does not disturb this iteration.
                var addWindows = windowList.FindAll(window => WndConfWindow.Equals(window, tempWindow) && window.id == -1 && window.langid == 0);
                foreach (WindowData tempWindowAddCopy in addWindows)
                {
                    windowList.Remove(tempWindowAddCopy);
                    if (!windowList.Any(window => WndConfWindow.Equals(window, tempWindow) && window.id == tempWindow.id && window.langid == tempWindow.langid))
                    {
                        windowList.Add(tempWindow);
                    }                   
                }
            }
        }

        /// <summary>
        /// Replays the versions newer than each recorded one and then filters the result against
        /// oldWindowList by id and langid. newLangList pairs each old language with its highest
        /// known version. The result depends only on window entries, so a version bump with no
        /// window effect returns false while newLangList still carries the new versions.
        /// </summary>
        public bool NeedConfigUpdate(IEnumerable<WindowData> oldWindowList, IEnumerable<LangData> oldLangList, out List<WndConfWindow> newWindowList, out List<LangData> newLangList)
        {
            List<WndConfWindow> tempWinList = CreateDiffToCurVersion(oldLangList);
            newWindowList = new List<WndConfWindow>();
            newLangList = new List<LangData>();

            foreach (LangData langGroupItem in oldLangList)
            {
                LangData newLangItem = new LangData() { id = langGroupItem.id, version = GetHighestLangVersion(langGroupItem.id) };
                newLangList.Add(newLangItem);
            }

            foreach (WndConfWindow newItem in tempWinList)
            {
                bool isEqual = false;
                bool isEmptyChange = false;
                // A client window matches when both id and langid agree, and the first match
                // decides.
                foreach (WindowData oldConfigItem in oldWindowList)
                {
                    if (newItem.id == oldConfigItem.id && newItem.langid == oldConfigItem.langid)
                    {
                        if (newItem.Type == WndConfEntryType.ChangeSubWindows)
                        {
                            // Iterates a copy because matching sub-window deletes are removed from
                            // the entry; these entries are copies, so the stored rules stay as
                            // loaded.
                            foreach (var subWindowItem in newItem.GetSubWindows().ToList())
                                {
                                    // A sub-window delete is dropped when the client's window has
                                    // no sub-window with that id.
                                    if (subWindowItem.Type == WndConfEntryType.Delete)
                                    {
                                        if (!oldConfigItem.subwindow.Any(subWindowData => subWindowData.id == subWindowItem.id))
                                        {
                                            newItem.subwindow.Remove(subWindowItem);
                                        }
                                    }
                                }
                            // A change left with no sub-window entries is marked empty and
                            // skipped. The break ends the search over the old windows.
                            if (newItem.subwindow.Count == 0)
                            {
                                isEmptyChange = true;
                                break;
                            }
                        }

                        // A delete entry takes the client window's name, class, action and
                        // enumsubwindows value, so the output carries the values of the window
                        // that is being removed.
                        if (newItem.Type == WndConfEntryType.Delete)
                        {
                            newItem.enumsubwindows = oldConfigItem.enumsubwindows;
                            newItem.action = oldConfigItem.action;
                            newItem.name =  oldConfigItem.name;
                            newItem.className = oldConfigItem.className;
                        }
                        isEqual = true;
                        break;                        
                    }
                }

                // An entry is kept if it is not an empty change and it either matched a client
                // window or is not a delete. For example, a delete of id 4 with no old window of
                // that id and langid is left out, while an add of id 4 is kept in either case.
                if(!isEmptyChange && (isEqual || newItem.Type != WndConfEntryType.Delete))
                {
                    newWindowList.Add(newItem);
                }
            }
            return newWindowList.Count > 0;
        }

        public void RemoveCountryFromWindowMap(int languageId, List<LangData> languageList, List<WindowData> windowManagerList)
        {
            //remove the data from the client data list
            if (languageList.RemoveAll(languageItem => languageItem.id == languageId) > 0)
            {
                // Runs only when the language was listed, and removes windows matched by langid
                // alone.
                windowManagerList.RemoveAll(window => window.langid == languageId);
            }
        }
    }
}
