using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Dralevio.Common.Text
{
    /// <summary>
    /// Loads strings from a .strings file, read once on first use:
    /// <code>
    /// &lt;Strings&gt;
    ///   &lt;String Id="1000" Name="Welcome" Encoded="false"&gt;
    ///     &lt;Text Lcid="1033"&gt;Welcome, $(UserName)&lt;/Text&gt;
    ///     &lt;Text Lcid="1031"&gt;Willkommen, $(UserName)&lt;/Text&gt;
    ///   &lt;/String&gt;
    /// &lt;/Strings&gt;
    /// </code>
    /// Name and Encoded (the text is HTML already) are optional. A relative path is taken from the
    /// application directory.
    /// </summary>
    public class k_XmlStringLoader : IStringLoader
    {
        private class k_Entry
        {
            public String ms_Name;
            public e_StringMetaFlags me_Flags;
            public readonly Dictionary<int, String> mk_Texts = new Dictionary<int, String>();
        }

        private readonly String ms_FilePath;
        private Dictionary<int, k_Entry> mk_Entries;
        private Dictionary<String, int> mk_Names;

        public k_XmlStringLoader(String as_FilePath)
        {
            ms_FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, as_FilePath);
        }

        public bool TryLoad(int ai_Id, int[] ak_Lcids, IStringDictionary ak_Dictionary)
        {
            k_Entry lk_Entry;
            if (!EnsureLoaded().TryGetValue(ai_Id, out lk_Entry))
                return false;

            // The neutral info goes first, so the infos of the languages inherit its name and flags.
            var lk_Info = new k_StringInfo(lk_Entry.me_Flags);
            if (lk_Entry.ms_Name != null)
                lk_Info.TryAddMetaProperty("Name", lk_Entry.ms_Name);
            ak_Dictionary.AddInfo(ai_Id, k_StringTable.mw_AnyLcid, lk_Info);
            foreach (KeyValuePair<int, String> lk_Text in lk_Entry.mk_Texts)
            {
                ak_Dictionary.Add(ai_Id, lk_Text.Key, lk_Text.Value);
                ak_Dictionary.AddInfo(ai_Id, lk_Text.Key, new k_StringInfo(e_StringMetaFlags.ExpandableUndefined));
            }
            return true;
        }

        public bool TryResolveName(String as_Name, IStringDictionary ak_Dictionary)
        {
            int li_Id;
            EnsureLoaded();
            if (!mk_Names.TryGetValue(as_Name, out li_Id))
                return false;
            ak_Dictionary.AddName(as_Name, li_Id);
            return true;
        }

        private Dictionary<int, k_Entry> EnsureLoaded()
        {
            lock (this)
            {
                if (mk_Entries != null)
                    return mk_Entries;

                var lk_Document = new XmlDocument();
                lk_Document.XmlResolver = null;
                lk_Document.Load(ms_FilePath);
                var lk_Entries = new Dictionary<int, k_Entry>();
                mk_Names = new Dictionary<String, int>();
                foreach (XmlElement lk_String in lk_Document.DocumentElement.GetElementsByTagName("String"))
                {
                    var lk_Entry = new k_Entry();
                    int li_Id = int.Parse(lk_String.GetAttribute("Id"), CultureInfo.InvariantCulture);
                    if (lk_String.HasAttribute("Name"))
                    {
                        lk_Entry.ms_Name = lk_String.GetAttribute("Name");
                        mk_Names[lk_Entry.ms_Name] = li_Id;
                    }
                    if (lk_String.GetAttribute("Encoded") == "true")
                        lk_Entry.me_Flags = e_StringMetaFlags.Encoded;
                    foreach (XmlElement lk_Text in lk_String.GetElementsByTagName("Text"))
                        lk_Entry.mk_Texts[int.Parse(lk_Text.GetAttribute("Lcid"), CultureInfo.InvariantCulture)] = lk_Text.InnerText;
                    lk_Entries[li_Id] = lk_Entry;
                }
                return mk_Entries = lk_Entries;
            }
        }
    }
}
