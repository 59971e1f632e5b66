/*
 * DwordParam bound to TransmitterParamIndexes.ConectionAttemptsBeforeSwichingToServerPrimary.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterConectionAttemptsBeforeSwichingToServerPrimary : DwordParam
    {
        /// <summary>
        /// Nothing here applies Default: a new instance holds 0 until a caller assigns this
        /// constant.
        /// </summary>
        public const uint Default = 3;

        public TransmitterConectionAttemptsBeforeSwichingToServerPrimary()
            : base(TransmitterParamIndexes.ConectionAttemptsBeforeSwichingToServerPrimary)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap
