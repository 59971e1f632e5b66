using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// One value per input slot (slot 0 is the tamper input).
    /// </summary>
    public class TransmitterWiredInputInterlockingViolations : DtaParamInPoolUIntData
    {
        public TransmitterWiredInputInterlockingViolations()
            : base(TransmitterParamIndexes.WiredInputInterlockingViolations)
        {
        }

        protected override int ValueCount => 33;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
