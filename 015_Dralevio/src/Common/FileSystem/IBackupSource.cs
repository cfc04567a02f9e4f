using System.IO;

namespace Dralevio.Common.FileSystem
{
    /// <summary>
    /// A file that keeps backups of its earlier contents when it is written.
    /// </summary>
    public interface IBackupSource
    {
        Stream OpenWrite();
    }
}
