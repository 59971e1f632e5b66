namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// A smart-home device: its Z-Wave identification, node number, class and name.
    /// </summary>
    public interface ISmartDevice
    {
        int SerialNumber { get; set; }
        int ProductId { get; set; }
        int TypeId { get; set; }
        int Manufacturer { get; set; }
        int Node { get; }
        int Rule { get; set; }
        string Name { get; set; }
        SmartDeviceClass Class { get; set; }
        string IconResourceName { get; }
        string DisplayName { get; }
        object Clone();
    }
}
