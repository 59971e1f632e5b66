/*
 * Binds the central panel model index to WordParam storage, so that base class handles its value
 * unchanged.
 */
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    public class TransmitterSmartConnectCentralPanelModel : WordParam
    {
        public TransmitterSmartConnectCentralPanelModel()
            : base(TransmitterParamIndexes.SmartConnectCentralPanelModel)
        {
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
