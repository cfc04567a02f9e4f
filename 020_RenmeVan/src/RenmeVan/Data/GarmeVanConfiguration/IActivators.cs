/*
 * A contract exposing a single read-write string clsid property.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
	public interface IActivators
	{
		string clsid { get; set; }
    
	}
}
