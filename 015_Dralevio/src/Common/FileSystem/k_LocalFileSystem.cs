namespace Dralevio.Common.FileSystem
{
    /// <summary>
    /// The local disks as a file system: the base of the scripting root's file system object
    /// (ConfigEditor), which offers its members itself.
    /// </summary>
    public class k_LocalFileSystem
    {
    }
}
