/*
 * A contract with one read-write string property named clsid.
 */
namespace RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes
{
    public interface ICCGateway
    {
        string clsid { get; set; }

    }
}
