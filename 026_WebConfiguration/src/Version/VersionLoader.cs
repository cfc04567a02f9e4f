/*
 * Reads an XML version-history file into an object graph and answers queries on it.
 * VersionLoader.LoadFile deserializes a versiondata root into VersionData, which holds a version
 * string and a list of LanguageData entries, each with its own list of VersionItemData.
 * VersionData splits its version string into numeric parts on demand, and getVersion picks one
 * language's items by LCID.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace Web.Configuration.Version
{
    public class VersionLoader
    {
        public VersionLoader() { }

        static public VersionData LoadFile(string Path)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(VersionData));
            // The reader is closed only after Deserialize returns, so the whole file is parsed
            // before this method gives up the handle.
            TextReader reader = new StreamReader(Path);

            VersionData data = (VersionData)deserializer.Deserialize(reader);
            reader.Close();
            return data;
        }

    }

    [Serializable()]
    [XmlRoot("versiondata")]
    public class VersionData
    {
        public VersionData()
        {
            Languages = new List<LanguageData>();
            // The default "0.0.0" is replaced when the XML carries a version attribute.
            Version = "0.0.0";
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlIgnore]
        int[] _versionInfo { get; set; }

        [XmlIgnore]
        int[] VersionInfo
        {
            get
            {
                // The parsed parts are cached, but whenever the first part is 0 they are parsed
                // again on every read, so a major version of 0 is never served from the cache.
                if (_versionInfo == null || _versionInfo[0] == 0)
                {
                    // For "2.5.13" the split gives three strings and the array becomes {2, 5, 13}.
                    // With only "2.5", the third slot keeps its default 0, so Build reads 0.
                    string[] tmp = Version.Split('.');
                    _versionInfo = new int[3];
                    int i = 0;

                    foreach (string item in tmp)
                    {
                        _versionInfo[i] = int.Parse(tmp[i++]);
                    }
                }
                return _versionInfo;
            }
        }

        [XmlIgnore]
        public int Major
        {
            get { return VersionInfo[0]; }
        }

        [XmlIgnore]
        public int Minor
        {
            get { return VersionInfo[1]; }
        }

        [XmlIgnore]
        public int Build
        {
            get { return VersionInfo[2]; }
        }

        [XmlElement("language")]
        public List<LanguageData> Languages { get; set; }

       
        public List<VersionItemData> getVersion(int lcid)
        {
            List<VersionItemData> items = null; 

            // When no language has the requested Lcid, the items of the language whose Lcid is 9
            // are returned instead.
            if (Languages.Find(item => item.Lcid == lcid) != null)
            {
                items = Languages.Find(item => item.Lcid == lcid).Version;
            }
            else
            {
                items = Languages.Find(item => item.Lcid == 9).Version;
            }
            
            return items;

        }

    }

    public class LanguageData
    {
        public LanguageData()
        {
            Version = new List<VersionItemData>();  
        }

        [XmlAttribute("lcid")]
        public int Lcid { get; set; }

        [XmlElement("version")]
        public List<VersionItemData> Version { get; set; }

    }

    public class VersionItemData
    {

        public VersionItemData()
        {
        }

        public VersionItemData(VersionItemData item)
        {
            Link = item.Link;
            type = item.type;
            Text = item.Text;
        }

        [XmlAttribute("link")]
        public string Link { get; set; }

        [XmlAttribute("type")]
        public string type { get; set; }

        [XmlIgnore]
        public VersionType Type
        {
            // Only the exact string "feature" maps to Feature. Any other value, including null,
            // maps to Bug.
            get { return type == "feature"? VersionType.Feature : VersionType.Bug; }
        }

        [XmlText]
        public string Text { get; set; }

    }

    public enum VersionType
    {
        Feature,
        Bug
    };
}
