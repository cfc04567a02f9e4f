/*
 * Reads help entries from an XML file with a helpdata root and looks them up by numeric id.
 * LoadFile deserializes the whole file into HelpData, whose list holds one HelpItemData per help
 * element, carrying its id and extern attributes and its URL as element text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;


namespace Web.Configuration.Help
{
    public class HelpLoader
    {
        public static HelpData LoadFile(string Path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(HelpData));
            System.IO.TextReader reader = new System.IO.StreamReader(Path);
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are ignored and no resolver is set, so no external entity or document is
            // fetched while parsing.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            HelpData data = (HelpData)serializer.Deserialize(XmlReader.Create(reader, settings));
            reader.Close();
           return data;
        }
    }

    [Serializable]
    [XmlRoot("helpdata")]
    public class HelpData
    {
        public HelpData()
        {
            this.help = new List<HelpItemData>();
        }

        [XmlElement("help")]
        public List<HelpItemData> help { get; set; }

        public HelpItemData getHelp(int id)
        {
            HelpItemData item = null;

            // Returns the first entry with that id, or null when none matches.
            item = help.Find(entry => entry.id == id);

            return item;
        }
    }

    public class HelpItemData
    {
        [XmlIgnore]
        private string _isExtern = null;

        public HelpItemData() { }
        /// <summary>
        /// Copies id and url only; the copy's extern value stays unset, so its isExtern reads
        /// false.
        /// </summary>
        public HelpItemData(HelpItemData item)
        {
            this.id = item.id;
            this.url = item.url;
        }
        [XmlAttribute()]
        public int id { get; set; }

        [XmlAttribute("extern")]
        public string externString
        {
            // Writes the parsed flag back as True or False, not the text that was read.
            get { return this.isExtern.ToString(); }
            set { 
                this._isExtern = value;
            }
        }


        [XmlIgnore]
        public bool isExtern
        {
            get
            {
                if (this._isExtern == null)
                    return false;

                // bool.Parse accepts only true or false, ignoring case and surrounding whitespace;
                // any other text throws when isExtern or externString is read.
                return bool.Parse(this._isExtern);
            }
        }

        [XmlText()]
        public string url { get; set; }

    }
}
