/*
 * A wired output being added, with the output number it takes.
 */
namespace Application.Core.Models.NewZoneOrDevice
{
    public class NewWiredOutput : NewZoneOrDevice
    {
        public ushort OutputNumber { get; set; }
    }
}
