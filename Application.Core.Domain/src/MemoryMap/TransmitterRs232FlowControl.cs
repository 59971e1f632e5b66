/*
 * Exposes the Rs232FlowControl transmitter byte parameter as a FlowControlType, casting to and
 * from the inherited Value.
 */
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap
{
    public class TransmitterRs232FlowControl : ByteParam
    {
        public TransmitterRs232FlowControl()
            : base(TransmitterParamIndexes.Rs232FlowControl)
        {
        }

        public enum FlowControlType
        {
            None = 0,
            RtsCts = 1,
            XonXoff = 2,
        }

        /// <summary>
        /// The casts check nothing, so a stored 5 reads back as an unnamed FlowControlType value.
        /// </summary>
        public FlowControlType FlowControl
        {
            get => (FlowControlType)Value;
            set => Value = (byte)value;
        }
    }
} // namespace Application.Core.Domain.MemoryMap
