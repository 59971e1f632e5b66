using Application.Core.Domain.WirelessDevices;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// Panel output on a radio device. Id plus OutputNumberOffset is the output number shown to
    /// the user, after the wired outputs.
    /// </summary>
    public interface ICpxWirelessOutput : ICpxOutput
    {
        WirelessDevice WirelessDevice { get; set; }
        ushort OutputNumberOffset { get; }
    }
}
