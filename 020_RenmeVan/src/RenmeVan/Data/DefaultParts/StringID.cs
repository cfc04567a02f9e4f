namespace RenmeVan.Data.DefaultParts
{
    /// <summary>
    /// Ids of the site's string table (Languages/WebConfig.strings) that the data classes read.
    /// </summary>
    public static class StringID
    {
        public const int RSTR_ID_PleaseEnterSignature = 23000;
    }
}
