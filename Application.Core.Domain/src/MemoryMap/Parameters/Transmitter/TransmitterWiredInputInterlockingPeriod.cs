using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// One value per input slot (slot 0 is the tamper input).
    /// </summary>
    public class TransmitterWiredInputInterlockingPeriod : DtaParamInPoolUIntData
    {
        public TransmitterWiredInputInterlockingPeriod()
            : base(TransmitterParamIndexes.WiredInputInterlockingPeriod)
        {
        }

        protected override int ValueCount => 33;
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
