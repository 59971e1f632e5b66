/*
 * Keeps the RS-232 test text and converts it to and from a DtaParam pool block as UTF-8 bytes,
 * with no length prefix and no terminator.
 */
using System.IO;
using System.Text;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
{
    /// <summary>
    /// Text sent over RS-232 to test the link (UTF-8).
    /// </summary>
    public class TransmitterRs232TestMessage : DtaParam
    {
        public TransmitterRs232TestMessage()
            : base(TransmitterParamIndexes.Rs232TestMessage)
        {
        }

        public string Message { get; set; } = string.Empty;

        protected override void ReadData(BinaryReader reader)
        {
            // The reader's stream spans only the used bytes, so its length is the whole message;
            // an empty block gives an empty string.
            Message = Encoding.UTF8.GetString(reader.ReadBytes((int)reader.BaseStream.Length));
        }

        protected override void WriteData(BinaryWriter writer)
        {
            // A null Message is written as zero bytes.
            var bytes = Encoding.UTF8.GetBytes(Message ?? string.Empty);
            writer.Write(bytes, 0, bytes.Length);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.Transmitter
