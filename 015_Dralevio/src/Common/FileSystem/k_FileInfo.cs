using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dralevio.Common.FileSystem
{
    /// <summary>
    /// An item of a file system as the request handlers see it.
    /// </summary>
    public interface IFileItem
    {
        bool IsReadOnly { get; }
    }

    /// <summary>
    /// The properties of a file or directory that were loaded, by property; a property that was
    /// not loaded is missing, not null.
    /// </summary>
    public class k_FileInfo : IFileItem
    {
        private readonly Dictionary<e_FileProperty, object> mk_Values = new Dictionary<e_FileProperty, object>();

        public bool TryGet(e_FileProperty ae_Property, out object ak_Value)
        {
            return mk_Values.TryGetValue(ae_Property, out ak_Value);
        }

        public bool TryGet<T>(e_FileProperty ae_Property, out T ak_Value)
        {
            object lk_Value;
            bool lb_Found = mk_Values.TryGetValue(ae_Property, out lk_Value) && lk_Value is T;
            ak_Value = lb_Found ? (T)lk_Value : default(T);
            return lb_Found;
        }

        public void Set<T>(e_FileProperty ae_Property, T ak_Value)
        {
            mk_Values[ae_Property] = ak_Value;
        }

        public bool Remove(e_FileProperty ae_Property)
        {
            return mk_Values.Remove(ae_Property);
        }

        private T Get<T>(e_FileProperty ae_Property)
        {
            object lk_Value;
            return mk_Values.TryGetValue(ae_Property, out lk_Value) && lk_Value is T ? (T)lk_Value : default(T);
        }

        public string Name
        {
            get { return Get<string>(e_FileProperty.Name); }
            set { Set(e_FileProperty.Name, value); }
        }

        public bool IsDirectory
        {
            get { return Get<bool>(e_FileProperty.IsDirectory); }
            set { Set(e_FileProperty.IsDirectory, value); }
        }

        public bool IsFile
        {
            get { return !IsDirectory; }
        }

        public bool HasAttributes
        {
            get { return mk_Values.ContainsKey(e_FileProperty.Attributes); }
        }

        public FileAttributes Attributes
        {
            get { return Get<FileAttributes>(e_FileProperty.Attributes); }
            set { Set(e_FileProperty.Attributes, value); }
        }

        public bool IsReadOnly
        {
            get { return (Attributes & FileAttributes.ReadOnly) != 0; }
            set { Attributes = value ? Attributes | FileAttributes.ReadOnly : Attributes & ~FileAttributes.ReadOnly; }
        }

        public bool IsHidden
        {
            get { return (Attributes & FileAttributes.Hidden) != 0; }
            set { Attributes = value ? Attributes | FileAttributes.Hidden : Attributes & ~FileAttributes.Hidden; }
        }

        public long Length
        {
            get { return Get<long>(e_FileProperty.Length); }
            set { Set(e_FileProperty.Length, value); }
        }

        public string ContentType
        {
            get { return Get<string>(e_FileProperty.ContentType); }
            set { Set(e_FileProperty.ContentType, value); }
        }

        public DateTime CreationTimeUtc
        {
            get { return Get<DateTime>(e_FileProperty.CreationTime); }
            set { Set(e_FileProperty.CreationTime, value); }
        }

        public DateTime LastWriteTimeUtc
        {
            get { return Get<DateTime>(e_FileProperty.LastWriteTime); }
            set { Set(e_FileProperty.LastWriteTime, value); }
        }

        public DateTime LastAccessTimeUtc
        {
            get { return Get<DateTime>(e_FileProperty.LastAccessTime); }
            set { Set(e_FileProperty.LastAccessTime, value); }
        }

        /// <summary>
        /// The name and the loaded properties, such as "a.txt {Length=3, ...}".
        /// </summary>
        public override string ToString()
        {
            return Name + " {" + string.Join(", ", mk_Values.Select(ak_Pair => ak_Pair.Key + "=" + ak_Pair.Value)) + "}";
        }
    }

    /// <summary>
    /// A tree of files and directories under paths of its own, with DirectorySeparator between
    /// the names.
    /// </summary>
    public interface IFileSystem
    {
        char DirectorySeparator { get; }
        string GetFullPath(k_FileInfo ak_FileInfo);
        string GetPhysicalPath(string as_Path);
        string GetDirectoryName(string as_Path);
        string CombinePath(string as_Path1, string as_Path2);
        bool Exists(string as_Path);
        bool FileExists(string as_Path);
        k_FileInfo Get(string as_Path);
        k_FileInfo Get(string as_Path, IEnumerable<e_FileProperty> ak_Properties);
        bool TryGet(string as_Path, IEnumerable<e_FileProperty> ak_Properties, out k_FileInfo ak_FileInfo);
        IEnumerable<k_FileInfo> GetChildren(string as_Path, IEnumerable<e_FileProperty> ak_Properties);
        void Refresh(k_FileInfo ak_FileInfo, IEnumerable<e_FileProperty> ak_Properties);
        FileAttributes GetAttributes(string as_Path);
        bool TryGetAttributes(string as_Path, out FileAttributes ae_Attributes);
        void SetAttributes(string as_Path, FileAttributes ae_Attributes);
        Stream Open(string as_Path, FileMode ae_Mode, FileAccess ae_Access, FileShare ae_Share);
        Stream OpenRead(string as_Path);
        void CreateDirectory(string as_Path);
        void DeleteFile(string as_Path);
        void DeleteDirectory(string as_Path, bool ab_Recursive);
        void CopyFile(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite);
        void MoveFile(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite);
        void CopyDirectory(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite);
        void MoveDirectory(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite);
        long CalcDirectorySize(string as_Path);
        /// <summary>
        /// Deletes the tree item by item: each item is deleted when the pre-condition allows it,
        /// the post-condition follows, and a failure goes to the error condition, which tells
        /// whether to go on. True when everything was deleted.
        /// </summary>
        bool TryDeleteDirectoryRecursively(string as_Path,
            Func<IFileSystem, string, IFileItem, object, bool> ak_PreCondition,
            Func<IFileSystem, string, IFileItem, object, bool> ak_PostCondition,
            Func<IFileSystem, string, IFileItem, Exception, object, bool> ak_ErrorCondition,
            object ak_Parameter);
        System.Drawing.Image GetThumbnail(string as_Path, int ai_Width, int ai_Height);
        /// <summary>
        /// Writes the given properties of an item got from this file system back to it.
        /// </summary>
        void Save(k_FileInfo ak_FileInfo, IEnumerable<e_FileProperty> ak_Properties);
    }

    /// <summary>
    /// Loads and saves properties of files that the file system does not keep itself.
    /// </summary>
    public interface IFilePropertyProvider
    {
        void Load(k_FileInfo ak_FileInfo, IFileSystem ak_FileSystem, string as_Path, IEnumerable<e_FileProperty> ak_Properties);
        void Save(k_FileInfo ak_FileInfo, IFileSystem ak_FileSystem, string as_Path, IEnumerable<e_FileProperty> ak_Properties);
    }
}
