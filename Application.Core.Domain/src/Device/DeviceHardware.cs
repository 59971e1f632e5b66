/*
 * Hardware traits of a device and the rule a model uses to recognise them. A model sets Matches,
 * MemorySize, RecvBufferSize and BuiltInModules; the traits themselves are decoded from the four
 * identifiers a connected device reports:
 *   product id:       bits 24-31 family (DeviceFamily), bits 16-23 inputs, bits 8-15 outputs,
 *                     bits 0-7 partitions;
 *   product version:  bits 0-7 modem (DeviceModem); flag bits 8 DTMF, 9 dialer, 10 RS232,
 *                     11 ringer module, 12 platform-C based module;
 *   soft modules:     bit 0 downloading enabled;
 *   flash:            the flash size in bytes.
 */
using System;
using Newtonsoft.Json;

namespace Application.Core.Domain.Device
{
    public class DeviceHardware
    {
        private const int DtmfBit = 8;
        private const int DialerBit = 9;
        private const int Rs232Bit = 10;
        private const int RingerModuleBit = 11;
        private const int PlatformCBasedModuleBit = 12;
        private const int DownloadingEnabledBit = 0;

        /// <summary>
        /// Not serialized: the rule is code, and a device read from JSON keeps the rule its
        /// constructor set.
        /// </summary>
        [JsonIgnore]
        public Func<DeviceHardware, bool> Matches { get; set; }

        public int MemorySize { get; set; }
        public int RecvBufferSize { get; set; }
        public DeviceModule[] BuiltInModules { get; set; } = new DeviceModule[0];

        [JsonIgnore]
        public int Family { get; set; }
        [JsonIgnore]
        public int Inputs { get; set; }
        [JsonIgnore]
        public int Outputs { get; set; }
        [JsonIgnore]
        public int Partitions { get; set; }
        [JsonIgnore]
        public DeviceModem Modem { get; set; }
        [JsonIgnore]
        public bool HasDTMF { get; set; }
        [JsonIgnore]
        public bool HasDialer { get; set; }
        [JsonIgnore]
        public bool HasRS232 { get; set; }
        [JsonIgnore]
        public bool HasRingerModule { get; set; }
        [JsonIgnore]
        public bool HasPlatformCBasedModule { get; set; }
        [JsonIgnore]
        public bool DownloadingEnabled { get; set; }
        [JsonIgnore]
        public uint FlashSize { get; set; }

        public DeviceHardware()
        {
        }

        public DeviceHardware(uint prodId, uint prodVer, uint softModules, uint flash)
        {
            Family = (int)((prodId >> 24) & 0xFF);
            Inputs = (int)((prodId >> 16) & 0xFF);
            Outputs = (int)((prodId >> 8) & 0xFF);
            Partitions = (int)(prodId & 0xFF);

            Modem = (DeviceModem)(prodVer & 0xFF);
            HasDTMF = IsBitSet(prodVer, DtmfBit);
            HasDialer = IsBitSet(prodVer, DialerBit);
            HasRS232 = IsBitSet(prodVer, Rs232Bit);
            HasRingerModule = IsBitSet(prodVer, RingerModuleBit);
            HasPlatformCBasedModule = IsBitSet(prodVer, PlatformCBasedModuleBit);

            DownloadingEnabled = IsBitSet(softModules, DownloadingEnabledBit);
            FlashSize = flash;
        }

        private static bool IsBitSet(uint value, int bit) => ((value >> bit) & 1) == 1;
    }
}
