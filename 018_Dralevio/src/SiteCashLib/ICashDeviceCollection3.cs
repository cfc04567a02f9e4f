// The SiteCash device collection as 027 k_BraleZo walks it (ISiteCash8.Devices): its devices.
namespace SiteCashLib
{
    using System.Collections;

    public interface ICashDeviceCollection3 : IEnumerable { }
}
