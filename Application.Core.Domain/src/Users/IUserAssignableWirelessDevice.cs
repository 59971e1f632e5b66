using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Domain.Users
{
    /// <summary>
    /// Radio device that belongs to at most one user (remote controllers, smart tags).
    /// </summary>
    public interface IUserAssignableWirelessDevice
    {
        uint Id { get; set; }
        IUser User { get; set; }
        WirelessDevice WirelessDevice { get; set; }
    }
}
