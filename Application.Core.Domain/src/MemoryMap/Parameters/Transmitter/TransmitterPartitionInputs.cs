using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// One mask of inputs per partition.
    /// </summary>
    public class TransmitterPartitionInputs : DtaParamInPoolUIntData
    {
        public TransmitterPartitionInputs()
            : base(TransmitterParamIndexes.PartitionInputs)
        {
        }

        protected override int ValueCount => 16;

        /// <summary>
        /// Values[partition] has bit <paramref name="input"/> set when the input belongs to the
        /// partition.
        /// </summary>
        public bool GetInputAssignedToPartitiont(short partition, int input)
        {
            return (Values[partition] & (1u << input)) != 0;
        }

        public void SetInputAssignedToPartitiont(short partition, int input, bool isAssigned)
        {
            Values[partition] = isAssigned ? Values[partition] | (1u << input) : Values[partition] & ~(1u << input);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
