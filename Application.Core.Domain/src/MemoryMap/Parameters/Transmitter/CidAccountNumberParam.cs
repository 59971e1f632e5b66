/*
 * Binds the transmitter CID account number index to a Str8Param, so the account number is kept as
 * a short string.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class CidAccountNumberParam : Str8Param
    {
        public CidAccountNumberParam()
            : base(TransmitterParamIndexes.CidAccountNumberParam)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
