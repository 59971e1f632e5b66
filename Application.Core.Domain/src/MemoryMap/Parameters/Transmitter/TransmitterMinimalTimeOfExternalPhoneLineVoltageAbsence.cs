/*
 * Dword parameter at the MinimalTimeOfExternalPhoneLineVoltageAbsence index. It adds nothing to
 * the inherited DwordParam except that index.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterMinimalTimeOfExternalPhoneLineVoltageAbsence : DwordParam
    {
        public TransmitterMinimalTimeOfExternalPhoneLineVoltageAbsence()
            : base(TransmitterParamIndexes.MinimalTimeOfExternalPhoneLineVoltageAbsence)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
