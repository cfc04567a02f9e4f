/*
 * Keeps an ordered list of configuration file names with the current file first, built from the
 * last-used configuration and the recent-files list that GarmeVanUtilities reads, and written back
 * to it by Save. FileNameList is filled lazily by Load on first access, and setting
 * CurrentFileName moves a name to the front. ReadCurrentFile and WriteCurrentFile act on that
 * first name through the shared FileSystem. The browse, open and save methods build a dialog
 * filter from FileExt and start the dialog in BaseDir.
 */
namespace Dralevio.Longinus.ConfigEditor.GarmeVan
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.Win32;
    using Dralevio.Client.Configuration;
    using Dralevio.Common;
    using Dralevio.Longinus.ConfigEditor.Common;
    using System.Runtime.InteropServices;

    public class ConfigInfos
    {
        private readonly FileSystem _fileSystem;
        private string _fileExt;
        private IList<string> _fileNameList;

        public ConfigInfos(string baseDir, string fileExt, FileSystem fileSystem)
        {
            // A null fileSystem is replaced by a new FileSystem built from
            // k_EnvironmentDescription, so _fileSystem is never null after construction.
            if (fileSystem == null)
            {
                fileSystem = new FileSystem(new k_EnvironmentDescription());
            }

            _fileSystem = fileSystem;

            // A null baseDir leaves BaseDir null, and that null is what AllFileNamesFromDir and
            // the dialog methods then receive.
            if (baseDir != null)
            {
                this.BaseDir = fileSystem.ExpandPath(baseDir);
            }

            this.FileExt = fileExt;
        }

        public string BaseDir { get; set; }
        public string FileExt
        {
            get
            {
                return _fileExt;
            }

            set
            {
                // Null or empty becomes "*.*", so after construction FileExt is never empty and
                // every dialog filter has a pattern to show.
                if (String.IsNullOrEmpty(value))
                {
                    value = "*.*";
                }

                _fileExt = value;
            }
        }

        internal System.Collections.IEnumerable AllFileNamesFromDir
        {
            get 
            {
                // Lists only files directly in BaseDir, not in subfolders, that match the FileExt
                // pattern.
                return Directory.GetFiles(
                    this.BaseDir, 
                    this.FileExt, 
                    SearchOption.TopDirectoryOnly)
                    .ToArrayList();
            }
        }

        internal IList<string> FileNameList
        {
            get
            {
                // The first read triggers Load; later reads return the same list until Load is
                // called again.
                if (_fileNameList == null)
                {
                    this.Load();
                }

                return _fileNameList;
            }
        }

        public System.Collections.IEnumerable FileNames
        {
            get
            {
                return this.FileNameList.ToArrayList();
            }
        }

        public string CurrentFileName
        {
            // Returns null when the list is empty.
            get { return this.FileNameList.FirstOrDefault(); }
            set
            {
                // List.Remove takes out only the first exact, case-sensitive match, and Insert
                // puts the name at the front, so [a, b, c] with b set becomes [b, a, c]; a name
                // not in the list is simply put first.
                FileNameList.Remove(value);
                FileNameList.Insert(0, value);
            }
        }

        public void Load()
        {
            var fileNameList = new List<string>();
            // The last-used file always goes first when there is one.
            var lastFileName = GarmeVanUtilities.GetLastCfg();

            if (lastFileName != null)
            {
                fileNameList.Add(lastFileName);
            }

            var mruList = GarmeVanUtilities.GetConfigMRUList();

            if (mruList != null)
            {
                // If the recent list is empty or its first entry is null, no recent entry is added
                // at all.
                var newFirstFileName = mruList.FirstOrDefault();

                if (newFirstFileName != null)
                {
                    // Only the first recent entry is compared, ignoring case. For example, last
                    // "A.cfg" with recent ["a.cfg", "B.cfg"] gives ["A.cfg", "B.cfg"]; a duplicate
                    // further down the recent list would remain.
                    if (lastFileName != null
                        && String.Equals(
                            newFirstFileName,
                            lastFileName,
                            StringComparison.CurrentCultureIgnoreCase))
                    {
                        mruList = mruList.Skip(1);
                    }

                    fileNameList.AddRange(mruList);
                }
            }

            // The field is assigned only once the new list is complete, replacing any earlier list
            // as a whole.
            _fileNameList = fileNameList;
        }

        public void Save()
        {            
            // The first entry is stored as the last-used file and the whole list as the recent
            // list; on the next Load the matching first recent entry is skipped, so the order
            // survives the round trip.
            var lastFileName = this.CurrentFileName;
            GarmeVanUtilities.SetLastCfg(lastFileName);
            GarmeVanUtilities.SetConfigMRUList(this.FileNameList);
        }

        public string ReadCurrentFile()
        {
            return _fileSystem.ReadTextFile(this.CurrentFileName);
        }

        public void WriteCurrentFile(string content)
        {
            // Always writes the content as UTF-8.
            _fileSystem.WriteTextFile(
                this.CurrentFileName, 
                content, 
                "UTF-8");
        }

        public string BrowseForFileName(
            [In]
            string title = "Open a configuration file",
            [In]
            string filterDescription = "Configuration files",
            [In]
            string additinalFilter = "All files (*.*)|*.*",
            [In]
            string defaultName = null)
        {
            if (filterDescription == null)
            {
                filterDescription = "Configuration files";
            }

            // With FileExt "*.cfg" and the defaults this builds "Configuration files
            // (*.cfg)|*.cfg|All files (*.*)|*.*"; a null additinalFilter leaves only the first
            // pair.
            var filter = String.Format(
                "{0} ({1})|{1}",
                filterDescription,
                this.FileExt);

            if (additinalFilter != null)
            {
                filter += '|' + additinalFilter;
            }

            return _fileSystem.BrowseForFileName(
                filter,
                title,
                this.BaseDir,
                defaultName);
        }

        /// <summary>
        /// Builds the same filter as BrowseForFileName and passes fileName by reference to
        /// BrowseAndReadTextFile, so any value that call stores in it reaches the caller; the
        /// result is whatever that call returns.
        /// </summary>
        public string OpenFile(
            [In, Optional, DefaultParameterValue("Open a configuration file")]
            string title,
            [In, Optional, DefaultParameterValue("Configuration files")]
            string filterDescription,
            [In, Optional, DefaultParameterValue("All files (*.*)|*.*")]
            string additinalFilter,
            [In, Optional, DefaultParameterValue(null)]
            string encoding,
            [In]
            [Out]
            [Optional]
            [DefaultParameterValue(null)]
            ref string fileName)
        {
            if (filterDescription == null)
            {
                filterDescription = "Configuration files";
            }

            var filter = String.Format(
                "{0} ({1})|{1}",
                filterDescription,
                this.FileExt);

            if (additinalFilter != null)
            {
                filter += '|' + additinalFilter;
            }

            return _fileSystem.BrowseAndReadTextFile(
                filter,
                title,
                encoding,
                this.BaseDir,
                ref fileName);
        }

        public void SaveFile(
            string content,
            [In, Optional, DefaultParameterValue("Open a configuration file")]
            string title,
            [In, Optional, DefaultParameterValue("Configuration files")]
            string filterDescription,
            [In, Optional, DefaultParameterValue("All files (*.*)|*.*")]
            string additinalFilter,
            [In, Optional, DefaultParameterValue(null)]
            string encoding,
            [In]
            [Out]
            [Optional]
            [DefaultParameterValue(null)]
            ref string fileName)
        {
            if (filterDescription == null)
            {
                filterDescription = "Configuration files";
            }

            var filter = String.Format(
                "{0} ({1})|{1}",
                filterDescription,
                this.FileExt);

            if (additinalFilter != null)
            {
                filter += '|' + additinalFilter;
            }

            // Like OpenFile, but it hands content to BrowseAndWriteTextFile instead of reading,
            // and returns nothing.
            _fileSystem.BrowseAndWriteTextFile(
                content,
                filter,
                title,
                encoding,
                this.BaseDir,
                ref fileName);
        }
    }
}
