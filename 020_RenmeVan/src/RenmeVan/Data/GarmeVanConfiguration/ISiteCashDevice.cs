/*
 * A device contract: settable name and clsid, read-only type and enabled.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
    public interface ISiteCashDevice
    {
        string name { get; set; }

        string clsid { get; set; }

        string type { get; }

        bool enabled { get; }

    }
}
