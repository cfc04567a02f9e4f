using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Dralevio.Common.FileSystem;

namespace Dralevio.Configuration.ConfigFile
{
    /// <summary>
    /// A configuration source of one XML file. A missing file reads as empty; every write first
    /// moves the file into its numbered backups (see k_FileBackup).
    /// </summary>
    public class k_ConfigFileSource : k_ConfigurationSource
    {
        private XmlDocument mk_Document;

        public String FullFileName { get; set; }
        public Int32 NumberOfBackups { get; set; }
        /// <summary>
        /// The backup names, with {Number} (and {FileName}); k_FileBackup's default when empty.
        /// </summary>
        public String BackupNameScheme { get; set; }
        public Encoding Encoding { get; set; }

        public override void Open()
        {
            var lk_Document = new XmlDocument();
            lk_Document.XmlResolver = null;
            if (File.Exists(FullFileName))
            {
                using (var lk_Reader = new StreamReader(FullFileName, Encoding ?? Encoding.UTF8, true))
                    lk_Document.Load(lk_Reader);
            }
            mk_Document = lk_Document;
        }

        public override XmlElement ReadElement(String as_Path)
        {
            return mk_Document == null ? null : SelectElement(mk_Document, as_Path, false);
        }

        public override void Write(IEnumerable<KeyValuePair<String, XmlElement>> ak_Elements)
        {
            if (mk_Document == null)
                Open();
            ReplaceElements(mk_Document, ak_Elements);
            IBackupSource lk_Backup = new k_FileBackup(FullFileName, NumberOfBackups,
                String.IsNullOrEmpty(BackupNameScheme) ? k_FileBackup.DefaultBackupNameScheme : BackupNameScheme);
            using (Stream lk_Stream = lk_Backup.OpenWrite())
            using (var lk_Writer = new StreamWriter(lk_Stream, Encoding ?? Encoding.UTF8))
                mk_Document.Save(lk_Writer);
        }
    }
}
