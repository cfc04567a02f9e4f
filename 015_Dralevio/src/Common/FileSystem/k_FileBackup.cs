/*
 * Keeps a file together with up to Capacity numbered backups. Id 0 is the file itself, and ids 1
 * to Capacity are backups named from a scheme in which {Number} becomes the id and {FileName}
 * becomes the full file name. Backup rotates every file one slot up and drops the highest id, and
 * OpenWrite and both Write overloads run it first, so the previous content becomes backup 1.
 * Restore also rotates before copying an older version back. RenameFile, RenameBackups and the
 * Capacity setter move or delete existing backups so they match the new name, scheme or count,
 * while the FullFileName and BackupNameScheme setters only accept a first value.
 */
using System;
using System.IO;

namespace Dralevio.Common.FileSystem
{
    public class k_FileBackup : IBackupSource
    {
        /// <summary>
        /// With the file C:\data\app.cfg and id 2 this gives C:\data\app.cfg.backup.2.
        /// </summary>
        public const string DefaultBackupNameScheme = "{FileName}.backup.{Number}";
        public const int DefaultCapacity = 5;

        private const string ms_NumberSchemeVar = "{Number}";
        private const string ms_FileNameSchemeVar = "{FileName}";

        private string ms_FullFileName;
        private int mi_Capacity;
        private string ms_BackupNameScheme;

        /// <summary>
        /// Leaves the file name and the scheme null, so both can be assigned once through their
        /// setters.
        /// </summary>
        public k_FileBackup() : this(null, DefaultCapacity, null)
        {
        }

        public k_FileBackup(string as_FullFileName, int ai_Capacity)
            : this(as_FullFileName, ai_Capacity, DefaultBackupNameScheme)
        {
        }

        public k_FileBackup(
                string as_FullFileName,
                int ai_Capacity,
                string as_BackupNameScheme)
        {
            ms_FullFileName = as_FullFileName;
            mi_Capacity = ai_Capacity;
            ms_BackupNameScheme = as_BackupNameScheme;
        }

        public string BackupNameScheme
        {
            get { return ms_BackupNameScheme; }
            set
            {
                // Only a first assignment is allowed. Changing an existing scheme goes through
                // RenameBackups, which also moves the files.
                if (!string.IsNullOrEmpty(ms_BackupNameScheme))
                {
                    throw new InvalidOperationException(
                            @"Backup name scheme is already set. Use RenameBackups to change it.");
                }
                // {Number} is required because without it every id would map to the same backup
                // name; {FileName} is optional.
                if (string.IsNullOrEmpty(value) || !value.Contains(ms_NumberSchemeVar))
                {
                    throw new ArgumentException(
                            @"Invalid scheme provided, scheme must not be null or empty and must  contain position marker for number ("""
                            + ms_NumberSchemeVar + @""".");
                }

                ms_BackupNameScheme = value;                
            }
        }

        public string FullFileName
        {
            get { return ms_FullFileName; }
            set
            {
                // Clearing the name with null or empty is always allowed. A non-empty value is
                // accepted only while no name is set.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(ms_FullFileName))
                {
                    throw new InvalidOperationException(
                            @"File name is already set. Use RenameFile to change it.");
                }
                    
                ms_FullFileName = value;
            }
        }

        public void RenameFile(string as_NewFullFileName)
        {
            if (string.IsNullOrEmpty(FullFileName))
            {
                throw new InvalidOperationException(
                        @"The name of the configuration file is not set.");
            }
            // The live file is moved only if it exists, but the name is switched anyway, so a
            // rename before the first write is accepted.
            if (File.Exists(GetFileName(0)))
            {
                File.Move(FullFileName, as_NewFullFileName);
            }
            string ls_OldFullFileName = ms_FullFileName;
            ms_FullFileName = as_NewFullFileName;
            // Backups whose names include the file name are moved to follow it.
            if (!string.IsNullOrEmpty(BackupNameScheme))
            {
                // The field is swapped for each id because GetFileName reads ms_FullFileName. For
                // example, renaming a.cfg to b.cfg moves a.cfg.backup.1 to b.cfg.backup.1. A
                // scheme without {FileName} gives equal old and new names, so nothing moves.
                for (int li_id = 1; li_id <= mi_Capacity; li_id++)
                {
                    ms_FullFileName = ls_OldFullFileName;
                    string ls_OldBackupFileName = GetFileName(li_id);
                    ms_FullFileName = as_NewFullFileName;
                    string ls_NewBackupFileName = GetFileName(li_id);
                    if (ls_OldBackupFileName != ls_NewBackupFileName && File.Exists(ls_OldBackupFileName))
                    {
                        File.Move(ls_OldBackupFileName, ls_NewBackupFileName);
                    }
                }
            }
        }

        public void RenameBackups(string as_NewBackupNameScheme)
        {
            if (string.IsNullOrEmpty(BackupNameScheme))
            {
                throw new InvalidOperationException(
                        @"No current name scheme for backups available.");
            }
            if (string.IsNullOrEmpty(as_NewBackupNameScheme) 
                    || !as_NewBackupNameScheme.Contains(ms_NumberSchemeVar))
            {
                throw new ArgumentException(
                        @"Invalid scheme provided, scheme must not be null or empty and must  contain position marker for number ("""
                        + ms_NumberSchemeVar + @""".");
            }

            // Files are moved while the old scheme is still stored, and the field changes only
            // after all moves; ids without a file are skipped.
            for (int li_id = 1; li_id <= mi_Capacity; li_id++)
            {
                string ls_BackupFileName = GetFileName(li_id);
                if (File.Exists(ls_BackupFileName))
                {
                    File.Move(ls_BackupFileName, GetFileName(li_id, as_NewBackupNameScheme));
                }
            }

            ms_BackupNameScheme = as_NewBackupNameScheme;
        }

        public string GetFileName(int ai_Id)
        {
            return GetFileName(ai_Id, BackupNameScheme);
        }

        private string GetFileName(int ai_Id, string as_BackupSchemeName)
        {
            // Id 0 is the live file whatever the scheme.
            if (ai_Id == 0)
            {
                return ms_FullFileName;
            }
            string ls_FileName = as_BackupSchemeName.Replace(ms_NumberSchemeVar, ai_Id.ToString());
            // Text before {FileName} is dropped. For example, scheme old\{FileName}.{Number}, id 3
            // and file C:\d\x.cfg yield C:\d\x.cfg.3. Without the marker, only the number is
            // replaced.
            int li_PathLength = ls_FileName.IndexOf(ms_FileNameSchemeVar);
            if (li_PathLength != -1)
            {
                ls_FileName = ls_FileName.Remove(0, li_PathLength);
                ls_FileName = ls_FileName.Replace(ms_FileNameSchemeVar, ms_FullFileName);
            }
            return ls_FileName;
        }

        public int Capacity
        {
            get { return mi_Capacity; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(@"value",
                            @"The number of backups must be larger than or equal to zero. The provided value was "
                            + value.ToString() + @".");
                }

                // remove old backups
                if (value < mi_Capacity && !string.IsNullOrEmpty(BackupNameScheme))
                {
                    // Lowering the capacity deletes backups from the old highest id down to value
                    // + 1, so going from 5 to 2 removes ids 5, 4 and 3. Raising it touches no
                    // files.
                    for (int li_Counter = mi_Capacity; li_Counter > value; li_Counter--)
                    {
                        string ls_FileName = GetFileName(li_Counter);
                        if (File.Exists(ls_FileName))
                        {
                            File.Delete(ls_FileName);
                        }
                    }
                }

                mi_Capacity = value;
            }
        }

        public bool Exists(int ai_BackupId)
        {
            return File.Exists(GetFileName(ai_BackupId));            
        }

        public void Backup()
        {
            // With capacity 0 nothing rotates, so a following OpenWrite overwrites the file
            // without keeping a backup.
            if (mi_Capacity == 0)
            {
                return;
            }

            // The highest id is deleted first so its slot is free for the moves below.
            string ls_CurrentFileName = GetFileName(mi_Capacity);

            if (File.Exists(ls_CurrentFileName))
            {
                File.Delete(ls_CurrentFileName);
            }

            // Moves run from the top down so each target is already free, because File.Move fails
            // on an existing target. With capacity 3 the order is 2 to 3, 1 to 2, then the live
            // file to 1, after which the live file no longer exists.
            for (int li_id = mi_Capacity - 1; li_id >= 0; li_id--)
            {
                ls_CurrentFileName = GetFileName(li_id);
                if (File.Exists(ls_CurrentFileName))
                {
                    File.Move(GetFileName(li_id), GetFileName(li_id + 1));
                }
            }
        }

        public void Restore(int ai_BackupId)
        {
            if (ai_BackupId < 1 || ai_BackupId > Capacity)
            {
                throw new ArgumentOutOfRangeException(
                        @"ai_BackupId", 
                        @"Backup ids start at 1 and in this case end at " + Capacity 
                        + @", so there is no backup with id " + ai_BackupId + @".");
            }

            if (!Exists(ai_BackupId))
            {
                throw new InvalidOperationException(
                        @"Currently there is no backup with id " + ai_BackupId);
            }

            if (ai_BackupId == Capacity)
            {
                // the oldest backup is dropped by Backup, so keep its content
                byte[] lb_Content = Read(ai_BackupId);
                // After Backup the live file is gone, so WriteAllBytes recreates it from the
                // content saved before the oldest backup was deleted.
                Backup();
                File.WriteAllBytes(GetFileName(0), lb_Content);
                return;
            }

            // preserve current state
            Backup();

            // Backup shifted every id up by one, so the requested backup now sits at ai_BackupId +
            // 1. The live file was moved away, so File.Copy can create it without overwriting. For
            // example, restoring 2 copies what is now backup 3, and the replaced content becomes
            // backup 1.
            File.Copy(GetFileName(ai_BackupId + 1), GetFileName(0));
        }

        public Stream OpenRead(int ai_Id)
        {
            return new FileStream(GetFileName(ai_Id), FileMode.Open, 
                    FileAccess.Read, FileShare.Read, 65536);
        }

        public void Read(int ai_Id, Stream destination)
        {
            byte[] buffer = new byte[65536];
            // Copies in 64 KiB chunks until Read returns 0. The destination stream is not closed
            // here.
            using (Stream source = OpenRead(ai_Id))
            {
                int readBytes;
                while ((readBytes = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    destination.Write(buffer, 0, readBytes);
                }
            }
        }

        public byte[] Read(int ai_Id)
        {
            using (Stream source = OpenRead(ai_Id))
            {
                // Stream.Read may return fewer bytes than asked, so it loops until the buffer is
                // full. A zero read before that means the file got shorter, and
                // EndOfStreamException is thrown.
                byte[] buffer = new byte[source.Length];
                int remainingBytes = buffer.Length;
                int offset = 0;
                while (remainingBytes > 0)
                {
                    int readBytes = source.Read(buffer, offset, remainingBytes);
                    if (readBytes == 0)
                    {
                        throw new EndOfStreamException();
                    }
                    offset += readBytes;
                    remainingBytes -= readBytes;
                }
                return buffer;
            }
        }

        public Stream OpenWrite()
        {
            // Rotation happens before the stream opens, so the old content is kept as backup 1
            // even if nothing is written afterwards. FileMode.Create then starts a new empty file.
            Backup();

            return new FileStream(GetFileName(0), FileMode.Create,
                    FileAccess.Write, FileShare.Read, 65536);
        }

        public void Write(Stream source)
        {
            byte[] buffer = new byte[65536];
            // The source is read to its end but not disposed; only the file stream opened here is
            // closed.
            using (Stream destination = OpenWrite())
            {
                int readBytes;
                while ((readBytes = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    destination.Write(buffer, 0, readBytes);
                }
            }
        }

        public void Write(byte[] buffer)
        {
            using (Stream source = OpenWrite())
            {
                source.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
