/*
 * A wireless input being added, with nothing beyond NewWirelessDevice.
 */
namespace Application.Core.Models.NewZoneOrDevice
{
    public class NewWirelessInput : NewWirelessDevice
    {
    }
}
