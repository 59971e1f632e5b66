using System.Collections.Generic;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// Panel output: its type, how long it stays on (seconds; ignored when bistable) and the
    /// emergency buttons that drive it.
    /// </summary>
    public interface ICpxOutput : IOutput
    {
        string Name { get; set; }
        OutputType Type { get; set; }
        uint Duration { get; set; }
        bool IsBistable { get; set; }
        bool IsEmergencyButtonFire { get; set; }
        bool IsEmergencyButtonHelp { get; set; }
        bool IsEmergencyButtonPanic { get; set; }
        ICollection<SectionValue> SnapLSections { get; set; }
    }
}
