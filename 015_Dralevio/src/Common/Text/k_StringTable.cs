/*
 * Caches localized strings and their k_StringInfo metadata keyed by id and LCID, and fills misses
 * from registered IStringLoader objects, which push entries back through Add, AddInfo and AddName.
 * Lookups try the requested LCID and its base (the low 10 bits), then the fallback LCID, its base,
 * and the 65535 any-language slot. Misses are cached as null entries, so loaders are not asked
 * again until a loader is added or the cache is cleared. A single ReaderWriterLock guards all
 * dictionaries, and loaders run while the writer lock is held. Strings whose info is expandable
 * are expanded through the macro map on every read, while the cached text stays unexpanded.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dralevio.Common.Text
{
    public class k_StringTable : IStringDictionary, IStringTable
    {
        /// <summary>
        /// The language-independent slot. TryGetFromCache skips it, so in practice it keys infos,
        /// name registration and loader requests rather than strings.
        /// </summary>
        public const UInt16 mw_AnyLcid = 65535;
        public const int mi_DefaultFallbackLcid = 1033;
        /// <summary>
        /// A key mapped to null records a known miss, which differs from an absent key, meaning not
        /// yet asked.
        /// </summary>
        protected readonly Dictionary<r_StringKey, String> mk_Strings;
        private readonly Dictionary<r_StringKey, k_StringInfo> mk_StringInfos;
        /// <summary>
        /// Maps names to ids. It is filled by AddName and by AddInfo for any-language infos that
        /// carry a Name property.
        /// </summary>
        private readonly Dictionary<String, int> mk_NameCache;
        /// <summary>
        /// Loaders call Add, AddInfo and AddName while TryLoadFromLoaders holds the writer lock, so
        /// those nested acquisitions depend on this lock admitting its current owner again.
        /// </summary>
        protected ReaderWriterLock SyncLock = new ReaderWriterLock();

        private int mi_FallbackLcid;
        private int mi_ActiveLcid;
        private readonly List<IStringLoader> mk_Loaders;
        private IStringMacroMap mk_MacroMap;

        public k_StringTable(int ai_FallbackLcid)
        {
            mk_NameCache = new Dictionary<string, int>();
            mk_Strings = new Dictionary<r_StringKey, String>();
            mk_StringInfos = new Dictionary<r_StringKey, k_StringInfo>();
            mi_FallbackLcid = ai_FallbackLcid;
            mk_Loaders = new List<IStringLoader>();
        }

        public k_StringTable()
            : this(mi_DefaultFallbackLcid)
        { }

        /// <summary>
        /// Strings are sized for count times languages, while infos and names are sized for count
        /// only.
        /// </summary>
        public k_StringTable(int ai_StringCount, int ai_LangCount, int ai_FallbackLcid)
        {
            mk_NameCache = new Dictionary<string, int>(ai_StringCount);
            mk_Strings = new Dictionary<r_StringKey, String>(ai_StringCount * ai_LangCount);
            mk_StringInfos = new Dictionary<r_StringKey, k_StringInfo>(ai_StringCount);
            mi_FallbackLcid = ai_FallbackLcid;
            mk_Loaders = new List<IStringLoader>();
        }

        /// <summary>
        /// This method is called from within the WriterLock
        /// </summary>
        private void ClearZerosFromCache()
        {
            // Keys are gathered first and removed in a second pass because a Dictionary cannot be
            // modified while it is being enumerated.
            var lk_Remove = new List<r_StringKey>();

            foreach (KeyValuePair<r_StringKey, String> lk_String in mk_Strings)
            {
                if (lk_String.Value == null)
                {
                    lk_Remove.Add(lk_String.Key);
                }
            }

            foreach (r_StringKey lk_Key in lk_Remove)
            {
                mk_Strings.Remove(lk_Key);
            }
        }

        private static String GetMissingString(int ai_Id)
        {
            // The doubled braces are escapes, so id 42 gives "Missing String {ID: 42}".
            return string.Format("Missing String {{ID: {0}}}", ai_Id);
        }

        private static String GetMissingStringName(String as_Name)
        {
            return string.Format("Missing String {{Name: {0}}}", as_Name);
        }

        private bool TryGetFromCache(int ai_Id, int[] ak_Lcids, Boolean ab_MarkNulls, out String as_String)
        {
            // Returns true with the first non-null string in list order. If none is found, it
            // returns true with null when at least one LCID held a miss marker, and false
            // otherwise. With ab_MarkNulls set, absent keys get a miss marker.
            as_String = null;

            Boolean lb_NullFoundInCache = false;

            foreach (int li_Lcid in ak_Lcids)
            {
                if (li_Lcid == mw_AnyLcid)
                {
                    continue;
                }

                var lk_StringKey = new r_StringKey(ai_Id, li_Lcid);

                // The writer lock is taken when markers may be written and the reader lock
                // otherwise. The lock is held per LCID, not across the whole loop.
                using (ab_MarkNulls ? (IDisposable)new r_WriterLock(SyncLock) : new r_ReaderLock(SyncLock))
                {
                    if (mk_Strings.TryGetValue(lk_StringKey, out as_String))
                    {
                        if (as_String != null)
                        {
                            k_StringInfo lk_StringInfo;

                            // The info is looked up for this LCID and then the any-language slot.
                            // Expansion happens on each read and its result is never stored.
                            if (mk_MacroMap != null
                                && TryLoadInfoFromCache(ai_Id, li_Lcid, out lk_StringInfo)
                                && lk_StringInfo.IsExpandable)
                            {
                                as_String = mk_MacroMap.Expand(as_String);
                            }

                            return true;
                        }

                        lb_NullFoundInCache = true;
                    }
                    else
                    {
                        if (ab_MarkNulls)
                        {
                            // The writer lock is already held here when misses are marked.
                            using (new r_WriterLock(SyncLock))
                            {
                                mk_Strings[lk_StringKey] = null;
                            }
                        }
                    }
                }
            }

            // For example, with markers for 0x0C07 but nothing for 0x07, this returns true with a
            // null string, which TryLoad treats as "checked, try the fallback list".
            return lb_NullFoundInCache;
        }

        private Boolean TryLoadInfoFromCache(int ai_Id, int[] ak_Lcids, out k_StringInfo ak_StringInfo)
        {
            using (new r_ReaderLock(SyncLock))
            {
                foreach (int li_Lcid in ak_Lcids)
                {
                    // Returns the first info found in the order of the given list.
                    if (mk_StringInfos.TryGetValue(new r_StringKey(ai_Id, li_Lcid), out ak_StringInfo))
                    {
                        return true;
                    }
                }
            }

            ak_StringInfo = null;
            return false;
        }

        private Boolean TryLoadInfoFromCache(int ai_Id, int ai_Lcid, out k_StringInfo ak_StringInfo)
        {
            using (new r_ReaderLock(SyncLock))
            {
                // The any-language info answers whenever no info exists for this exact LCID.
                if (mk_StringInfos.TryGetValue(new r_StringKey(ai_Id, ai_Lcid), out ak_StringInfo)
                    || mk_StringInfos.TryGetValue(new r_StringKey(ai_Id, mw_AnyLcid), out ak_StringInfo))
                {
                    return true;
                }
            }
            return false;
        }

        private bool TryLoadFromLoaders(int ai_Id, int[] ak_Lcids)
        {
            // Arbitrary timeout. Picked a really long one here to stop situations where we are hanging on the stringtable forever. TryLoadFromLoaders may take a long time.
            TimeSpan timespan = TimeSpan.FromMinutes(2);
            // Every loader runs inside this one writer lock, so lookups on other threads wait
            // until loading finishes.
            using (new r_WriterLock(this.SyncLock, (int)timespan.TotalMilliseconds))
            {
                foreach (IStringLoader lk_Loader in mk_Loaders)
                {
                    // Loaders are asked in registration order, each receiving the whole LCID list.
                    // The first that reports success ends the loop, and then no markers are
                    // written here.
                    if (lk_Loader.TryLoad(ai_Id, ak_Lcids, this))
                    {
                        return true;
                    }
                }

                // When no loader succeeds, every concrete LCID that is still absent gets a miss
                // marker, so repeated lookups for this id are answered from the cache.
                foreach (int li_Lcid in ak_Lcids)
                {
                    if (li_Lcid != mw_AnyLcid)
                    {
                        var lk_StringKey = new r_StringKey(ai_Id, li_Lcid);
                        if (!mk_Strings.ContainsKey(lk_StringKey))
                        {
                            mk_Strings[lk_StringKey] = null;
                        }
                    }
                }
            }
            return false;
        }

        private bool TryResolveName(String as_Name, out int ai_Id)
        {
            using (new r_WriterLock(SyncLock))
            {
                // The writer lock covers the loader calls too, because a loader fills the name
                // cache through AddName or AddInfo during TryResolveName.
                if (mk_NameCache.TryGetValue(as_Name, out ai_Id))
                {
                    return true;
                }

                foreach (IStringLoader lk_Loader in mk_Loaders)
                {
                    if (lk_Loader.TryResolveName(as_Name, this))
                    {
                        // A loader that reports success without registering the name still yields
                        // false. Unknown names are not cached, so every lookup of one asks all
                        // loaders again.
                        return mk_NameCache.TryGetValue(as_Name, out ai_Id);
                    }
                }
            }

            return false;
        }

        #region IStringTable Implementation

        public int ActiveLcid
        {
            get
            {
                // A stored 0 means following the current thread's UI culture.
                return (mi_ActiveLcid != 0) ? mi_ActiveLcid : Thread.CurrentThread.CurrentUICulture.LCID;
            }
            set
            {
                // Zero or negative values reset to following the thread culture.
                mi_ActiveLcid = (value > 0) ? value : 0;
            }
        }

        public int FallbackLcid
        {
            get { return mi_FallbackLcid; }
            set { mi_FallbackLcid = value; }
        }

        #region TryLoad

        public bool TryLoad(int ai_Id, out String as_String)
        {
            return TryLoad(ai_Id, ActiveLcid, out as_String);
        }

        public virtual bool TryLoad(int ai_Id, int ai_Lcid, out String as_String)
        {
            // For example, 0x0C07 gives primary {0x0C07, 0x07}, and the default fallback 1033
            // gives {1033, 9, 65535}. An LCID with no bits above the low 10 yields a single entry.
            int li_BaseLcid = ai_Lcid & 0x3ff;
            int[] lk_PrimaryLcids = (li_BaseLcid != ai_Lcid)
                                            ? new[] { ai_Lcid, li_BaseLcid }
                                            : new[] { ai_Lcid };
            int li_BaseFallbackLcid = mi_FallbackLcid & 0x3ff;
            int[] lk_FallbackLcids = (li_BaseFallbackLcid != mi_FallbackLcid)
                                                ? new[] { mi_FallbackLcid, li_BaseFallbackLcid, mw_AnyLcid }
                                                : new[] { mi_FallbackLcid, mw_AnyLcid };

            // When the request and the fallback share a base, only the any-language slot remains,
            // and TryGetFromCache skips it, so no fallback strings are read.
            if (li_BaseLcid == li_BaseFallbackLcid)
            {
                lk_FallbackLcids = new int[] { mw_AnyLcid };
            }

            {
                //if the data just really isnt there...well then dont worry about it!
                if (TryGetFromCache(ai_Id, lk_PrimaryLcids, false, out as_String))
                {
                    if (as_String != null)
                    { return true; }
                    // Reached when the primary LCIDs held only miss markers. A fallback pass that
                    // returns false because some key is still absent falls through to the loaders.
                    if (TryGetFromCache(ai_Id, lk_FallbackLcids, false, out as_String))
                    { return as_String != null; }
                }
            }

            // The combined list goes to the loaders and then to a final cache read that marks any
            // still-absent keys as misses.
            var sharedJoinedKeysJustToSaveSpace = new int[lk_PrimaryLcids.Length + lk_FallbackLcids.Length];
            Array.Copy(lk_PrimaryLcids, 0, sharedJoinedKeysJustToSaveSpace, 0, lk_PrimaryLcids.Length);
            Array.Copy(lk_FallbackLcids, 0, sharedJoinedKeysJustToSaveSpace, lk_PrimaryLcids.Length, lk_FallbackLcids.Length);

            // If no loader succeeds, the cache is not read again, even though earlier loads may
            // have filled some keys.
            return TryLoadFromLoaders(ai_Id, sharedJoinedKeysJustToSaveSpace)
                && TryGetFromCache(ai_Id, sharedJoinedKeysJustToSaveSpace, true, out as_String)
                && as_String != null;
        }

        public bool TryLoad(String as_Name, out String as_String)
        {
            return TryLoad(as_Name, ActiveLcid, out as_String);
        }

        public bool TryLoad(String as_Name, int ai_Lcid, out String as_String)
        {
            int li_Id;

            // Name resolution goes through the name cache and then the loaders, and the resulting
            // id is loaded like any other.
            if (!TryResolveName(as_Name, out li_Id))
            {
                as_String = null;
                return false;
            }

            return TryLoad(li_Id, ai_Lcid, out as_String);
        }

        #endregion

        #region TryLoadInfo

        public bool TryLoadInfo(int ai_Id, out k_StringInfo ak_StringInfo)
        {
            return TryLoadInfo(ai_Id, ActiveLcid, out ak_StringInfo);
        }

        public virtual bool TryLoadInfo(int ai_Id, int ai_Lcid, out k_StringInfo ak_StringInfo)
        {
            int i_BaseLcid = ai_Lcid & 0x3ff;
            // Unlike TryLoad, this tries the base LCID before the full one, in both the primary
            // and the fallback list.
            int[] lk_PrimaryLcids = (i_BaseLcid != ai_Lcid)
                                            ? new[] { i_BaseLcid, ai_Lcid }
                                            : new[] { ai_Lcid };
            int i_BaseFallbackLcid = mi_FallbackLcid & 0x3ff;
            int[] lk_FallbackLcids = (i_BaseFallbackLcid != mi_FallbackLcid)
                                                ? new[] { i_BaseFallbackLcid, mi_FallbackLcid, mw_AnyLcid }
                                                : new[] { mi_FallbackLcid, mw_AnyLcid };

            if (i_BaseLcid == i_BaseFallbackLcid)
            {
                lk_FallbackLcids = new int[] { mw_AnyLcid };
            }

            var lk_AllLcids = new int[lk_PrimaryLcids.Length + lk_FallbackLcids.Length];
            Array.Copy(lk_PrimaryLcids, 0, lk_AllLcids, 0, lk_PrimaryLcids.Length);
            Array.Copy(lk_FallbackLcids, 0, lk_AllLcids, lk_PrimaryLcids.Length, lk_FallbackLcids.Length);

            if (TryLoadInfoFromCache(ai_Id, lk_AllLcids, out ak_StringInfo))
            {
                return true;
            }

            // Infos have no miss markers, so every miss reaches the loaders again.
            if (TryLoadFromLoaders(ai_Id, lk_AllLcids) && TryLoadInfoFromCache(ai_Id, lk_AllLcids, out ak_StringInfo))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Load

        public String this[int ai_Id]
        {
            get { return Load(ai_Id); }
        }

        public String this[int ai_Id, int ai_Lcid]
        {
            get { return Load(ai_Id, ai_Lcid); }
        }

        public String this[String as_Name]
        {
            get { return Load(as_Name); }
        }

        public String this[String as_Name, int ai_Lcid]
        {
            get { return Load(as_Name, ai_Lcid); }
        }

        public String Load(int ai_Id)
        {
            return Load(ai_Id, ActiveLcid);
        }

        public String Load(int ai_Id, int ai_Lcid)
        {
            String ls_String = null;
            if (TryLoad(ai_Id, ai_Lcid, out ls_String))
            {
                return ls_String;
            }
            else
            {
                // Callers receive placeholder text instead of null, and cannot tell a missing
                // string from one that happens to have this text.
                return GetMissingString(ai_Id);
            }
        }

        public String Load(String as_Name)
        {
            return Load(as_Name, ActiveLcid);
        }

        public String Load(String as_Name, int ai_Lcid)
        {
            String ls_String = null;
            if (TryLoad(as_Name, ai_Lcid, out ls_String))
            {
                return ls_String;
            }
            else
            {
                return GetMissingStringName(as_Name);
            }
        }

        #endregion

        #region LoadInfo

        public k_StringInfo LoadInfo(int ai_Id, int ai_Lcid)
        {
            k_StringInfo lk_StringInfo = null;

            if (TryLoadInfo(ai_Id, ai_Lcid, out lk_StringInfo))
            {
                return lk_StringInfo;
            }
            else
            {
                // A miss returns the shared k_StringInfo.Default instance.
                return k_StringInfo.Default;
            }
        }

        public k_StringInfo LoadInfo(int ai_Id)
        {
            return LoadInfo(ai_Id, ActiveLcid);
        }

        #endregion

        public void ClearCache()
        {
            using (new r_WriterLock(SyncLock))
            {
                // Loaders and the macro map are kept, so later lookups reload everything through
                // the loaders.
                mk_Strings.Clear();
                mk_StringInfos.Clear();
                mk_NameCache.Clear();
            }
        }

        #endregion

        #region IStringDictionary Implementation

        public IStringMacroMap MacroMap
        {
            get { return mk_MacroMap; }
            set { using (new r_WriterLock(SyncLock)) mk_MacroMap = value; }
        }

        public IEnumerable<IStringLoader> Loaders
        {
            get
            {
                IEnumerable<IStringLoader> enumerable;
                using (new r_WriterLock(SyncLock))
                {
                    // Returns the internal list itself, not a copy.
                    enumerable = mk_Loaders;
                }
                return enumerable;
            }
        }

        #region Loader connections

        public void AddLoader(IStringLoader ak_Loader)
        {
            using (new r_ReaderLock(SyncLock))
            {
                // A loader that is already registered is ignored, and the cache is then left as it
                // is.
                if (mk_Loaders.Contains(ak_Loader))
                {
                    return;
                }
            }

            using (new r_WriterLock(SyncLock))
            {
                // Removing the miss markers makes earlier misses be retried, this time with the
                // new loader.
                ClearZerosFromCache();
                mk_Loaders.Add(ak_Loader);
            }
        }

        public void RemoveLoader(IStringLoader ak_Loader)
        {
            using (new r_WriterLock(SyncLock))
            {
                // Strings that this loader already cached stay in the table.
                mk_Loaders.Remove(ak_Loader);
            }
        }

        #endregion

        public void Add(int ai_Id, int ai_Lcid, String as_String)
        {
            var lk_StringKey = new r_StringKey(ai_Id, ai_Lcid);

            using (new r_WriterLock(SyncLock))
            {
                // A null is stored only for an absent key, so a miss marker never overwrites a
                // real string. A non-null string always replaces the current value.
                if (as_String != null || !mk_Strings.ContainsKey(lk_StringKey))
                {
                    using (new r_WriterLock(SyncLock))
                    {
                        mk_Strings[lk_StringKey] = as_String;
                    }
                }
            }
        }

        public void AddInfo(int ai_Id, int ai_Lcid, k_StringInfo ak_StringInfo)
        {
            // The fallback link is set only if the any-language info was added earlier, so the
            // order in which infos are added matters. The caller's object is modified.
            if (ai_Lcid != mw_AnyLcid)
            {
                k_StringInfo lk_FallbackInfo;

                using (new r_ReaderLock(SyncLock))
                {
                    if (mk_StringInfos.TryGetValue(new r_StringKey(ai_Id, mw_AnyLcid), out lk_FallbackInfo))
                    {
                        ak_StringInfo.FallbackInfo = lk_FallbackInfo;
                    }
                }
            }
            else
            {
                //the string info has a value called "name"...we need to associate that NAME with the ID to the name lookups can be done fast as well.
                Object lk_Name = null;
                if (ak_StringInfo.TryGetMetaProperty("Name", ref lk_Name))
                {
                    using (new r_WriterLock(SyncLock))
                    {
                        // The Name property must be a string, because any other type makes this
                        // cast throw.
                        mk_NameCache[(String)lk_Name] = ai_Id;
                    }
                }
            }

            var lk_StringKey = new r_StringKey(ai_Id, ai_Lcid);

            // Expandability is computed from the string stored under the same key. If that string
            // is added after its info, or no macro map is set yet, the result is false.
            if (ak_StringInfo.IsExpandableUndefined)
            {
                using (new r_ReaderLock(SyncLock))
                {
                    String ls_String;
                    ak_StringInfo.IsExpandable = mk_Strings.TryGetValue(lk_StringKey, out ls_String)
                                                 && (mk_MacroMap != null) && mk_MacroMap.IsExpandable(ls_String);
                }
                ak_StringInfo.IsExpandableUndefined = false;
            }

            using (new r_WriterLock(SyncLock))
            {
                // An info already stored under this key is replaced.
                mk_StringInfos[lk_StringKey] = ak_StringInfo;
            }
        }

        public void AddName(String as_Name, int ai_Id)
        {
            using (new r_WriterLock(SyncLock))
            {
                // An existing mapping for the name is overwritten.
                mk_NameCache[as_Name] = ai_Id;
            }
        }

        #endregion
    }
}
