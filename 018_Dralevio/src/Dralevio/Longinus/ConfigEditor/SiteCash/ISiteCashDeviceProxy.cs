/*
 * Combines the SiteCash device interfaces with IDisposable and adds a Guid ClassId and a string
 * clsid.
 */
using System;
using DeviceBaseLib;

namespace Dralevio.Longinus.ConfigEditor.SiteCash
{
    public interface ISiteCashDeviceProxy : ISiteCashDevice3, ISiteCashDevice2, ISiteCashDevice, ISiteCashDeviceDataXML, ISiteCashDeviceData, IDisposable
    {
        Guid ClassId { get; }
        string clsid { get; }
    }
}
