/*
 * A wired zone being added, with the zone number it takes.
 */
namespace Application.Core.Models.NewZoneOrDevice
{
    public class NewWiredInput : NewZoneOrDevice
    {
        public ushort ZoneNumber { get; set; }
    }
}
