/*
 * A wireless output being added, with an output number besides its zone.
 */
namespace Application.Core.Models.NewZoneOrDevice
{
    public class NewWirelessOutput : NewWirelessDevice
    {
        public ushort OutputNumber { get; set; }
    }
}
