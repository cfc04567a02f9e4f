namespace Dralevio.Common
{
    /// <summary>
    /// Ids of shared strings that programs keep in their string tables.
    /// </summary>
    public enum StringID
    {
        LogFileDeleted = 11417
    }
}
