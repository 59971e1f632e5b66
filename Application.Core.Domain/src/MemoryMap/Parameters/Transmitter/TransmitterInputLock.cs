/*
 * Dword parameter at the InputLock index, used as a set of bit flags. Get and Set forward the bit
 * number to the inherited GetBit and SetBit.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterInputLock : DwordParam
    {
        public TransmitterInputLock()
            : base(TransmitterParamIndexes.InputLock)
        {
        }

        public bool Get(short bit)
        {
            return GetBit(bit);
        }

        public void Set(int bit, bool isSet)
        {
            SetBit(bit, isSet);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
