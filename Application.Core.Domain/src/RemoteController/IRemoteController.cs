using Application.Core.Domain.Users;
using Application.Core.Utils;

namespace Application.Core.Domain.RemoteController
{
    /// <summary>
    /// Remote controller assigned to a user; ButtonFunctions holds one ButtonFunction value per
    /// button.
    /// </summary>
    public interface IRemoteController : IUserAssignableWirelessDevice
    {
        UniversalValue[] ButtonFunctions { get; set; }
    }
}
