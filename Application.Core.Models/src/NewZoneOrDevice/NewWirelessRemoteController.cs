using Application.Core.Domain.Users;

namespace Application.Core.Models.NewZoneOrDevice
{
    /// <summary>
    /// ZoneNumber is the index the device takes in its list; User is the user it is assigned to.
    /// </summary>
    public class NewWirelessRemoteController : NewWirelessDevice
    {
        public IUser User { get; set; }
    }
}
