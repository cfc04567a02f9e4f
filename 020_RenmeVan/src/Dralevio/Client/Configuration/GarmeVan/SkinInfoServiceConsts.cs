/*
 * Fixed service addresses: ServiceUrl is the endpoint fallback in SkinInfoWebClent, and
 * ServiceNamespaceUrl is the XML namespace of OnlineSkinInfo.
 */
namespace Dralevio.Client.Configuration.GarmeVan
{
#pragma warning disable 1591
    public class SkinInfoServiceConsts
    {
        public const string ServiceBaseUrl =
            "http://skins.example/Skins";
        public const string ServiceNamespaceUrl =
            "http://skins.example/Skins";
        public const string ServiceUrl =
            "http://skins.example/Skins/SkinInfo.asmx";
        public const string GetSkinsUrl =
            "http://skins.example/Skins/GetSkins";
    }
#pragma warning restore 1591
}
