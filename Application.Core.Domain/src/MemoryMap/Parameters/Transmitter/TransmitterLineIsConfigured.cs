/*
 * Dword parameter at the LineIsConfigured index, read and written bit by bit. Get and Set both
 * take an int bit number and forward it to the inherited GetBit and SetBit.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterLineIsConfigured : DwordParam
    {
        public TransmitterLineIsConfigured()
            : base(TransmitterParamIndexes.LineIsConfigured)
        {
        }

        public bool Get(int bit)
        {
            return GetBit(bit);
        }

        public void Set(int bit, bool isSet)
        {
            SetBit(bit, isSet);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
