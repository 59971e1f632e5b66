using Application.Core.Domain.Inputs;
using Application.Core.Domain.Snap.Packets;
using System.Collections.Generic;

namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Panel input settings on top of IInput: response type, interlocking, sensitivity, delay and
    /// chime.
    /// </summary>
    public interface ICpxInput : IInput
    {
        InputResponseType ResponseType { get; set; }
        bool IsInterlocking { get; set; }
        /// <summary>
        /// Stored as a byte, so the limit is 0–255. Sensitivity and Delay are unsigned.
        /// </summary>
        byte InterlockingDisruptions { get; set; }
        uint Sensitivity { get; set; }
        bool IsInterlockingPermanent { get; set; }
        bool IsInterlockingAfterTimeForExit { get; set; }
        uint Delay { get; set; }
        bool IsAlarmAfterTimeForExit { get; set; }
        bool IsIgnoreDuringArming { get; set; }
        bool IsChime { get; set; }
        ICollection<SectionValue> SnapLSections { get; set; }
    }
}
