/*
 * Exposes the CPX communication parameters lock byte as one flag: IsLock reads and writes bit 0
 * through the ByteParam bit helpers.
 */
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
{
    public class CpxCommunicationParametersLock : ByteParam
    {
        public CpxCommunicationParametersLock()
            : base(CpxParamIndexes.CommunicationParametersLock)
        {
        }

        /// <summary>
        /// Only bit 0 has a property; the rest of the byte stays reachable only through the base
        /// value.
        /// </summary>
        public bool IsLock
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams
