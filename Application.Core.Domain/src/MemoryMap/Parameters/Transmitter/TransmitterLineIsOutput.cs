/*
 * Dword parameter at the LineIsOutput index, read and written bit by bit. Get and Set both take an
 * int bit number and forward it to the inherited GetBit and SetBit.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterLineIsOutput : DwordParam
    {
        public TransmitterLineIsOutput()
            : base(TransmitterParamIndexes.LineIsOutput)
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
