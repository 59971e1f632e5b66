using Application.Core.Domain.Connection;

namespace Application.Core.Models
{
    /// <summary>
    /// The device code, serial number and type that GetOsmData hands back.
    /// </summary>
    public class OsmDataModel
    {
        public string DeviceCode { get; set; }
        public string SerialNumber { get; set; }
        public OsmDeviceType Devicetype { get; set; }
    }
}
