using Application.Core.Domain.MemoryMap;

namespace Application.Core.Domain.Emi
{
    /// <summary>
    /// The content of an EMI configuration file: the device it was made for, its configuration
    /// and, for control panels, the extra data (null when the file has none).
    /// </summary>
    public class EmiConfig
    {
        public string Type { get; set; }

        public string SerialNumber { get; set; }

        public string Firmware { get; set; }

        public Config Config { get; set; }

        public EmiExtraData ExtraData { get; set; }
    }
} // namespace Application.Core.Domain.Emi
