using System;

namespace Dralevio.Common.FileSystem
{
    /// <summary>
    /// The properties of a file or directory. Ids below MaskedMax also stand as bits in an
    /// e_FilePropertyMask (1 &lt;&lt; id); the first 13 ids are those of the file system itself.
    /// </summary>
    public enum e_FileProperty : ushort
    {
        Name = 0,
        IsDirectory = 1,
        Attributes = 2,
        LastWriteTime = 3,
        CreationTime = 4,
        LastAccessTime = 5,
        Length = 6,
        ContentType = 9,
        MimeType = ContentType,
        ContentLanguage = 31,
        ETag = 32,
        LockDiscovery = 33,
        ResourceType = 34,
        Source = 35,
        SupportedLock = 36,
        IsHidden = 37,
        ReadOnly = 38,
        MaskedMax = 39,
        Custom = 100,
    }

    [Flags]
    public enum e_FilePropertyMask : ulong
    {
        Name = 1uL << e_FileProperty.Name,
        IsDirectory = 1uL << e_FileProperty.IsDirectory,
        Attributes = 1uL << e_FileProperty.Attributes,
        LastWriteTime = 1uL << e_FileProperty.LastWriteTime,
        CreationTime = 1uL << e_FileProperty.CreationTime,
        Created = CreationTime,
        LastAccessTime = 1uL << e_FileProperty.LastAccessTime,
        Length = 1uL << e_FileProperty.Length,
        Size = Length,
        ContentType = 1uL << e_FileProperty.ContentType,
        FileSystemMask = 8191,
        All = (1uL << e_FileProperty.MaskedMax) - 1,
    }

    /// <summary>
    /// The property groups that requests ask for together.
    /// </summary>
    public static class FilePropertyMasks
    {
        public const e_FilePropertyMask Name = e_FilePropertyMask.Name | e_FilePropertyMask.IsDirectory;
        public const e_FilePropertyMask Attributes = e_FilePropertyMask.Attributes;
        public const e_FilePropertyMask DateTime = e_FilePropertyMask.CreationTime | e_FilePropertyMask.LastWriteTime | e_FilePropertyMask.LastAccessTime;
    }
}
