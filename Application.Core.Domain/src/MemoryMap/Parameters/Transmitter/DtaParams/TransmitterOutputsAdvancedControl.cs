/*
 * Stores, for each event, one action byte per output. The layout is a UInt16 event count, then per
 * event a one-byte output count and that many action bytes. ReadData rebuilds Events from this
 * layout and WriteData writes it back in the same order.
 */
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.Outputs;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
{
    /// <summary>
    /// Per event of TransmitterEventList, what each output does on it (one byte per output).
    /// </summary>
    public class TransmitterOutputsAdvancedControl : DtaParam
    {
        public TransmitterOutputsAdvancedControl()
            : base(TransmitterParamIndexes.OutputsAdvancedControl)
        {
        }

        /// <summary>
        /// Holds one event's actions, one entry per output, in stored order.
        /// </summary>
        public class OutputsAdvancedControl
        {
            public List<AdvancedOutputControlAction> Outputs { get; set; } = new List<AdvancedOutputControlAction>();
        }

        public IList<OutputsAdvancedControl> Events { get; set; } = new List<OutputsAdvancedControl>();

        protected override void ReadData(BinaryReader reader)
        {
            Events = new List<OutputsAdvancedControl>();
            if (reader.BaseStream.Length == 0)
            {
                return;
            }

            var count = reader.ReadUInt16();
            for (var i = 0; i < count; i++)
            {
                var control = new OutputsAdvancedControl();
                // An event may list up to 255 outputs. Example: an event with three outputs takes
                // 1 + 3 bytes.
                var outputCount = reader.ReadByte();
                for (var j = 0; j < outputCount; j++)
                {
                    // The enum cast does not check the byte, so a value with no named member is
                    // kept as is and written back unchanged.
                    control.Outputs.Add((AdvancedOutputControlAction)reader.ReadByte());
                }

                Events.Add(control);
            }
        }

        protected override void WriteData(BinaryWriter writer)
        {
            writer.Write((ushort)Events.Count);
            foreach (var control in Events)
            {
                // The output count must stay within 0 to 255, since the cast keeps only the low
                // byte.
                writer.Write((byte)control.Outputs.Count);
                foreach (var action in control.Outputs)
                {
                    writer.Write((byte)action);
                }
            }
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams
