using Application.Core.Services;
namespace Application.Core.Services.DeviceBuilder
{
    /// <summary>
    /// Bundles the services handed to device builders; nothing here requires or checks them.
    /// </summary>
    public class DeviceBuilderBasicInputData
    {
        public IMemoryMapService MemoryMapService { get; set; }
        public IBinarySerializeService SerializeService { get; set; }
        public IWirelessDeviceService WirelessDeviceService { get; set; }
        public ISmartDeviceService SmartDeviceService { get; set; }
    }
}
