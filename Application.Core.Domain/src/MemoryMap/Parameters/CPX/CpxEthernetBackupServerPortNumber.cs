/*
 * Wraps the parameter at CpxParamIndexes.EthernetBackupServerPortNumber as a Str8Param, so the
 * port is held as text, not as a number.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    public class CpxEthernetBackupServerPortNumber : Str8Param
    {
        public CpxEthernetBackupServerPortNumber()
            : base(CpxParamIndexes.EthernetBackupServerPortNumber)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
