using Application.Core.Domain.Users;

namespace Application.Core.Domain.SmartTag
{
    /// <summary>
    /// Proximity tag assigned to a user.
    /// </summary>
    public interface ISmartTag : IUserAssignableWirelessDevice
    {
    }
}
