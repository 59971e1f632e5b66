/*
 * Reads and writes single parameters of a Config and converts a whole Config to and from its
 * binary image. The getters build a fresh wrapper with Activator, optionally select an array
 * element, and let Load copy group and value from the stored parameter with the same type and
 * index. SetParam runs that same load before assigning and putting the value back. Serialize
 * writes one section per non-empty ParamType, then the header, and appends a CRC. Deserialize
 * checks the CRC, magic and version, then uses the section table to seek to each section; both
 * methods leave the section ranges in config.ConfigHeader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Utils.BinaryReadersWriters;

namespace Application.Core.Services
{
    /// <summary>
    /// Memory image layout (big-endian): magic "CMI1", format version, base address, section
    /// count, per section its ParamType, offset and length; then per section the parameter
    /// count and per parameter its index, group and value; last the CRC-32 of all before it.
    /// </summary>
    public class MemoryMapService : IMemoryMapService
    {
        private const uint Magic = 0x434D4931;
        private const ushort FormatVersion = 1;
        /// <summary>
        /// One table entry is 1 byte ParamType, a 4-byte offset and a 4-byte length, so 1 + 4 + 4 =
        /// 9.
        /// </summary>
        private const int SectionEntrySize = 9;
        /// <summary>
        /// 4-byte magic + 2-byte version + 4-byte base address + 2-byte section count = 12 bytes
        /// before the section table.
        /// </summary>
        private const int FixedHeaderSize = 12;

        private readonly ICrcService _crcService;

        public MemoryMapService(IBinarySerializeService binarySerializeService, ICryptographyService cryptographyService, ICrcService crcService)
        {
            _crcService = crcService;
        }

        public T GetParam<T>(Config config) where T : Param
        {
            // Needs a public parameterless constructor; if Load finds nothing stored, the new
            // instance's own defaults are returned.
            var param = Activator.CreateInstance<T>();
            Load(config, param);
            return param;
        }

        public T GetParam<T>(Config config, int index) where T : Param
        {
            var param = Activator.CreateInstance<T>();
            // The element has to be selected before Load, because Load looks the parameter up by
            // the index it has at that moment.
            param.SelectElement(index);
            Load(config, param);
            return param;
        }

        public T GetParam<T>(Config config, WatchdogType watchdogType) where T : Param
        {
            // A type without a WatchdogType constructor is treated as an array, with the watchdog
            // type's numeric value as the element index.
            if (typeof(T).GetConstructor(new[] { typeof(WatchdogType) }) == null)
            {
                return GetParam<T>(config, (int)watchdogType);
            }

            var param = (T)Activator.CreateInstance(typeof(T), watchdogType);
            Load(config, param);
            return param;
        }

        public T GetParam<T>(Config config, WatchDogServerType serverType) where T : Param
        {
            return GetParam<T>(config, (int)serverType);
        }

        public void SetParam<T>(Config config, object value) where T : Param
        {
            SetParam<T>(config, value, 0);
        }

        public void SetParam<T>(Config config, object value, int index) where T : Param
        {
            var param = Activator.CreateInstance<T>();
            param.SelectElement(index);
            // Loading first means Put writes back the stored group rather than the wrapper's
            // default group.
            Load(config, param);
            param.AssignValue(value);
            config.Put(param);
        }

        public void SetParam(Config config, Param param)
        {
            // The parameter is stored exactly as given, with no load and no element selection.
            config.Put(param);
        }

        public T GetDtaParam<T>(Config config, bool InPool = true) where T : DtaParam
        {
            var param = Activator.CreateInstance<T>();
            // Lookup is by the Dta type and the wrapper's own index; if a block is found, its
            // group and value replace the wrapper's defaults.
            if (config.Find(ParamType.Dta, param.Index) is DtaParam stored)
            {
                param.Group = stored.Group;
                param.SetValue(stored.Value.Copy());
            }
            else if (InPool)
            {
                config.Put(param);
            }

            return param;
        }

        public void SetDtaParam(Config config, DtaParam param, bool reallocate = false)
        {
            var data = param.GetData();
            var stored = config.Find(ParamType.Dta, param.Index) as DtaParam;
            // Without a stored block the allocation starts at 0, so any non-empty data sets it.
            // Example: 32 allocated with 20 bytes of data stays 32, or becomes 20 with reallocate;
            // 40 bytes of data gives 40.
            var allocated = stored?.Value.AllocatedBytes ?? 0;
            if (reallocate || data.Length > allocated)
            {
                allocated = data.Length;
            }

            var pool = new DtaParamInPool { AllocatedBytes = allocated, UsedBytes = data.Length, Data = data };
            // The caller's parameter gets a Copy of the pool, while the stored parameter gets the
            // pool object itself.
            param.Value = pool.Copy();
            if (stored != null)
            {
                stored.SetValue(pool);
            }
            else
            {
                // No stored block exists, so a new DtaParam with the caller's index and group goes
                // straight into DtaParams.
                config.DtaParams.Add(new DtaParam(param.Index) { Group = param.Group, Value = pool });
            }
        }

        public Config Deserialize(byte[] data, bool checkCrc = true, DeviceType deviceType = DeviceType.None)
        {
            // 16 bytes is the smallest image: the 12-byte fixed header plus the 4-byte CRC, with
            // zero sections.
            if (data == null || data.Length < FixedHeaderSize + 4)
            {
                throw new InvalidDataException("The configuration image is too short");
            }

            var bodyLength = data.Length - 4;
            if (checkCrc)
            {
                // Rebuilds the trailing four bytes big-endian, the same order Serialize uses to
                // append them; the CRC covers only the bytes before them.
                var storedCrc = ((uint)data[bodyLength] << 24) | ((uint)data[bodyLength + 1] << 16) | ((uint)data[bodyLength + 2] << 8) | data[bodyLength + 3];
                if (storedCrc != _crcService.GetCrc32(data, 0, bodyLength))
                {
                    throw new InvalidDataException("The CRC of the configuration image does not match");
                }
            }

            var config = new Config();
            // The stream stops at the end of the body, so the CRC bytes are never read as
            // parameter data.
            using (var reader = new BinaryReaderBigEndian(new MemoryStream(data, 0, bodyLength)))
            {
                if (reader.ReadUInt32() != Magic)
                {
                    throw new InvalidDataException("The data is not a configuration image");
                }

                var version = reader.ReadUInt16();
                // Images of this format version or older are accepted; only newer ones are
                // refused.
                if (version > FormatVersion)
                {
                    throw new InvalidDataException($"Configuration image version {version} is not supported");
                }

                var baseAddress = reader.ReadInt32();
                var sectionCount = reader.ReadUInt16();
                var ranges = new List<SectionRange>();
                for (var i = 0; i < sectionCount; i++)
                {
                    ranges.Add(new SectionRange
                    {
                        ParamType = (ParamType)reader.ReadByte(),
                        Offset = reader.ReadInt32(),
                        Length = reader.ReadInt32(),
                    });
                }

                foreach (var range in ranges)
                {
                    // Offsets include the base address. Example: base 0x1000 with one section
                    // gives offset 0x1000 + 12 + 9 = 0x1015, so the stream position is 21.
                    reader.BaseStream.Position = range.Offset - baseAddress;
                    var collection = config.GetParams(range.ParamType);
                    var count = reader.ReadUInt16();
                    for (var i = 0; i < count; i++)
                    {
                        // Each parameter is a 2-byte index, a 1-byte group, and then a value that
                        // the parameter reads in its own encoding.
                        var param = CreateStoredParam(range.ParamType, reader.ReadUInt16());
                        param.Group = (ParamGroup)reader.ReadByte();
                        param.ReadValue(reader);
                        collection.Params.Add(param);
                    }
                }

                config.ConfigHeader.SectionRanges = ranges;
            }

            if (deviceType != DeviceType.None)
            {
                // The caller's device type replaces any device type parameter read from the image.
                config.Put(new CpxDeviceType { Type = deviceType });
            }

            return config;
        }

        public byte[] Serialize(Config config, int baseAddress = 0)
        {
            var sections = new List<KeyValuePair<ParamType, byte[]>>();
            // Sections follow the declaration order of ParamType; types with no parameters get no
            // section and no table entry.
            foreach (ParamType type in Enum.GetValues(typeof(ParamType)))
            {
                var collection = config.GetParams(type);
                if (collection.Params.Count == 0)
                {
                    continue;
                }

                using (var stream = new MemoryStream())
                {
                    using (var writer = new BinaryWriterBigEndian(stream, false))
                    {
                        // The ushort casts keep only the low 16 bits, so a count above 65535 or an
                        // index outside 0 to 65535 is stored wrapped.
                        writer.Write((ushort)collection.Params.Count);
                        foreach (var param in collection.Params)
                        {
                            writer.Write((ushort)param.Index);
                            writer.Write((byte)param.Group);
                            param.WriteValue(writer);
                        }
                    }

                    sections.Add(new KeyValuePair<ParamType, byte[]>(type, stream.ToArray()));
                }
            }

            var ranges = new List<SectionRange>();
            // The first section starts right after the fixed header and the table. Example: three
            // sections at base 0 start at 12 + 3 × 9 = 39.
            var offset = baseAddress + FixedHeaderSize + sections.Count * SectionEntrySize;
            foreach (var section in sections)
            {
                ranges.Add(new SectionRange { ParamType = section.Key, Offset = offset, Length = section.Value.Length });
                offset += section.Value.Length;
            }

            byte[] body;
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriterBigEndian(stream, false))
                {
                    writer.Write(Magic);
                    writer.Write(FormatVersion);
                    writer.Write(baseAddress);
                    writer.Write((ushort)ranges.Count);
                    foreach (var range in ranges)
                    {
                        writer.Write((byte)range.ParamType);
                        writer.Write(range.Offset);
                        writer.Write(range.Length);
                    }

                    foreach (var section in sections)
                    {
                        writer.Write(section.Value, 0, section.Value.Length);
                    }
                }

                body = stream.ToArray();
            }

            // The config's header takes the same absolute ranges that were written into the image.
            config.ConfigHeader.SectionRanges = ranges;

            // The CRC covers the whole body and is appended high byte first, matching the check in
            // Deserialize.
            var crc = _crcService.GetCrc32(body, 0, body.Length);
            var image = new byte[body.Length + 4];
            Array.Copy(body, image, body.Length);
            image[body.Length] = (byte)(crc >> 24);
            image[body.Length + 1] = (byte)(crc >> 16);
            image[body.Length + 2] = (byte)(crc >> 8);
            image[body.Length + 3] = (byte)crc;
            return image;
        }

        private static void Load(Config config, Param param)
        {
            // A composite is never looked up itself; each of its parts is loaded by its own type
            // and index.
            if (param is ICompositeParam composite)
            {
                foreach (var part in composite.Parts)
                {
                    Load(config, part);
                }

                return;
            }

            var stored = config.Find(param.ParamType, param.Index);
            // If nothing is stored under that type and index, the wrapper keeps its current group
            // and value.
            if (stored != null)
            {
                param.Group = stored.Group;
                param.CopyValueFrom(stored);
            }
        }

        /// <summary>
        /// Turns a section's type byte into an empty parameter of the matching class; an unlisted
        /// type stops deserialization with InvalidDataException.
        /// </summary>
        private static Param CreateStoredParam(ParamType type, int index)
        {
            switch (type)
            {
                case ParamType.Byte:
                    return new ByteParam(index);
                case ParamType.Word:
                    return new WordParam(index);
                case ParamType.Dword:
                    return new DwordParam(index);
                case ParamType.Str8:
                    return new Str8Param(index);
                case ParamType.Str16:
                    return new Str16Param(index);
                case ParamType.Str32:
                    return new Str32Param(index);
                case ParamType.Str64:
                    return new Str64Param(index);
                case ParamType.Str128:
                    return new Str128Param(index);
                case ParamType.Str256:
                    return new Str256Param(index);
                case ParamType.Dta:
                    return new DtaParam(index);
                case ParamType.Str:
                    return new StrParam(index);
                default:
                    throw new InvalidDataException($"Unknown parameter type {type}");
            }
        }
    }
}
