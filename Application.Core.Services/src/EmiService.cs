/*
 * Packs a device configuration into bytes and unpacks it again. Serialize writes three device
 * strings, the length-prefixed memory-map image and a flag, plus the extra data when there is any.
 * It then encrypts those bytes and puts the signature, the version and the CRC-32 of the
 * unencrypted content in front. Deserialize checks that header, decrypts, compares the CRC and
 * reads the fields back in the same order. Each write in WriteExtraData and WriteUser must
 * therefore match a read of the same size and type in ReadExtraData and ReadUser. No state is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Application.Core.Domain.Emi;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Exceptions;
using Application.Core.Factories;
using Application.Core.Models.Emi;
using Newtonsoft.Json;

namespace Application.Core.Services
{
    /// <summary>
    /// The EMI configuration file: the signature "EMI" and format version, the CRC-32 of the
    /// content, then the content encrypted (AES-256), so the access codes kept in the
    /// configuration can neither be read nor changed in the file; whoever opens it is asked for
    /// them (see ConfigurationService). The content holds the device type, serial number and
    /// firmware, the memory image of the configuration and, for control panels, the radio
    /// devices (serial number, zone line, counters), the smart devices (their SNAP-L sections),
    /// the users and the JSON part (smart home configuration).
    /// </summary>
    public class EmiService : IEmiService
    {
        /// <summary>
        /// Takes offsets 0 to 2 of the file; Deserialize compares the first three input bytes
        /// against this array.
        /// </summary>
        private static readonly byte[] Signature = Encoding.ASCII.GetBytes("EMI");

        /// <summary>
        /// Written at offset 3; Deserialize rejects any file whose byte there differs from this
        /// value.
        /// </summary>
        private const byte FormatVersion = 1;

        /// <summary>
        /// 3 signature bytes plus 1 version byte plus 4 CRC bytes makes 8, so the encrypted content
        /// starts at offset 8.
        /// </summary>
        private const int HeaderLength = 3 + 1 + 4;

        private readonly IMemoryMapService _memoryMapService;
        private readonly IBinarySerializeService _binarySerializeService;
        private readonly ICryptographyService _cryptographyService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly ISmartDeviceService _smartDeviceService;
        private readonly ICrcService _crcService;

        /// <summary>
        /// The binary serialize service writes the users of panels that keep them as basic user
        /// records; reading a file does not need it. The user service is not needed to read or
        /// write a file.
        /// </summary>
        public EmiService(IMemoryMapService memoryMapService, IBinarySerializeService binarySerializeService,
            ICryptographyService cryptographyService, IWirelessDeviceService wirelessDeviceService,
            ISmartDeviceService smartDeviceService, IUserService userService, ICrcService crcService)
        {
            _memoryMapService = memoryMapService;
            _binarySerializeService = binarySerializeService;
            _cryptographyService = cryptographyService;
            _wirelessDeviceService = wirelessDeviceService;
            _smartDeviceService = smartDeviceService;
            _crcService = crcService;
        }

        public byte[] Serialize(EmiConfigInputModel inputModel)
        {
            byte[] content;
            using (var stream = new MemoryStream())
            {
                // leaveOpen is true, so the MemoryStream is still usable after the writer is
                // disposed and flushed, and ToArray afterwards sees every byte written.
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    // BinaryWriter writes a string with a length prefix and cannot write null, so
                    // null becomes an empty string; after a round trip these fields read back as
                    // "" rather than null.
                    writer.Write(inputModel.Type ?? string.Empty);
                    writer.Write(inputModel.SerialNumber ?? string.Empty);
                    writer.Write(inputModel.Firmware ?? string.Empty);

                    var config = _memoryMapService.Serialize(inputModel.Config);
                    // The length goes first so the reader can take exactly this many bytes with
                    // ReadBytes before it reaches the flag.
                    writer.Write(config.Length);
                    writer.Write(config);

                    // Only WirelessDevices decides whether the extra section exists. An empty list
                    // still writes the whole section with smart devices and users, while null
                    // leaves all of it out.
                    var hasExtraData = inputModel.WirelessDevices != null;
                    writer.Write(hasExtraData);
                    if (hasExtraData)
                    {
                        WriteExtraData(writer, inputModel);
                    }
                }

                content = stream.ToArray();
            }

            var encrypted = _cryptographyService.AES256Encode(content);
            var result = new byte[HeaderLength + encrypted.Length];
            Buffer.BlockCopy(Signature, 0, result, 0, Signature.Length);
            result[Signature.Length] = FormatVersion;
            // The CRC covers the plaintext content, not the encrypted bytes. Its four bytes go at
            // offsets 4 to 7, where Deserialize reads them with BitConverter.ToUInt32.
            BitConverter.GetBytes(_crcService.GetCrc32(content, 0, content.Length)).CopyTo(result, Signature.Length + 1);
            Buffer.BlockCopy(encrypted, 0, result, HeaderLength, encrypted.Length);
            return result;
        }

        /// <summary>
        /// InvalidDataException when the data is not an EMI file of a known version,
        /// WrongCrcException when its content was changed.
        /// </summary>
        public EmiConfig Deserialize(byte[] data)
        {
            // The null and length checks come first, so a short input such as 2 bytes gets
            // InvalidDataException before data[3] is indexed.
            if (data == null || data.Length < HeaderLength
                || !data.Take(Signature.Length).SequenceEqual(Signature)
                || data[Signature.Length] != FormatVersion)
            {
                throw new InvalidDataException("The file is not a configuration file.");
            }

            var crc = BitConverter.ToUInt32(data, Signature.Length + 1);
            var content = _cryptographyService.AES256Decode(data.Skip(HeaderLength).ToArray());
            // The CRC is checked before any field is parsed, so decrypted content that differs
            // from what was written is reported as WrongCrcException.
            if (_crcService.GetCrc32(content, 0, content.Length) != crc)
            {
                throw new WrongCrcException();
            }

            using (var reader = new BinaryReader(new MemoryStream(content), Encoding.UTF8))
            {
                var emiConfig = new EmiConfig
                {
                    Type = reader.ReadString(),
                    SerialNumber = reader.ReadString(),
                    Firmware = reader.ReadString()
                };

                var config = reader.ReadBytes(reader.ReadInt32());
                emiConfig.Config = _memoryMapService.Deserialize(config);

                // Matches the hasExtraData flag written by Serialize; when it is false, ExtraData
                // is not assigned here.
                if (reader.ReadBoolean())
                {
                    emiConfig.ExtraData = ReadExtraData(reader);
                }

                return emiConfig;
            }
        }

        /// <summary>
        /// Sections are written in a fixed order: wireless devices, smart devices, the basic-user
        /// flag, the users, then the JSON flag and string.
        /// </summary>
        private void WriteExtraData(BinaryWriter writer, EmiConfigInputModel inputModel)
        {
            // Null entries are dropped before counting, so the count always equals the number of
            // device records that follow.
            var wirelessDevices = inputModel.WirelessDevices.Where(d => d != null).ToList();
            writer.Write(wirelessDevices.Count);
            foreach (var device in wirelessDevices)
            {
                // ReadExtraData reads each device as four UInt32 values, so these four writes must
                // total sixteen bytes. A missing KeeloqCounter writes 0 for both Sync and Resync.
                writer.Write(device.SerialNumber);
                writer.Write(device.Number);
                writer.Write(device.KeeloqCounter?.Sync ?? 0);
                writer.Write(device.KeeloqCounter?.Resync ?? 0);
            }

            var smartDevices = inputModel.SmartDevices ?? new List<SmartDevice>();
            writer.Write(smartDevices.Count);
            foreach (var device in smartDevices)
            {
                // Each smart device is stored as its write sections: a count, then each section's
                // type as an Int32 and its string values. Null values are written as empty
                // strings.
                var sections = _smartDeviceService.GetWriteSections(device);
                writer.Write(sections.Count);
                foreach (var section in sections)
                {
                    writer.Write((int)section.Type);
                    writer.Write(section.Values.Count);
                    foreach (var value in section.Values)
                    {
                        writer.Write(value ?? string.Empty);
                    }
                }
            }

            // The flag is written ahead of the users so the reader knows which record form
            // follows. It applies to every user in the list.
            writer.Write(inputModel.UseBasicUsers);
            var users = (inputModel.Users ?? new List<User>()).ToList();
            writer.Write(users.Count);
            foreach (var user in users)
            {
                if (inputModel.UseBasicUsers)
                {
                    // Basic users are written as the bytes from the binary serialize service, with
                    // no length prefix. On reading, BasicUser.Deserialize must consume exactly
                    // those bytes to keep the stream aligned.
                    writer.Write(_binarySerializeService.Serialize(UserFactory.GetBasicUser(user)));
                }
                else
                {
                    WriteUser(writer, user);
                }
            }

            // The JSON part is written only when the flag is set and a configuration exists;
            // otherwise only a false flag is written.
            var hasJsonConfiguration = inputModel.HasJsonConfiguration && inputModel.SmartHomeConfiguration != null;
            writer.Write(hasJsonConfiguration);
            if (hasJsonConfiguration)
            {
                writer.Write(JsonConvert.SerializeObject(new EmiJsonConfiguration { SmartHomeConfiguration = inputModel.SmartHomeConfiguration }));
            }
        }

        /// <summary>
        /// Radio devices are made anew from their serial numbers, so each gets its model class;
        /// an unknown serial number keeps a plain radio device.
        /// </summary>
        private EmiExtraData ReadExtraData(BinaryReader reader)
        {
            var extraData = new EmiExtraData();

            var wirelessCount = reader.ReadInt32();
            for (var i = 0; i < wirelessCount; i++)
            {
                var serialNumber = reader.ReadUInt32();
                var number = reader.ReadUInt32();
                var sync = reader.ReadUInt32();
                var resync = reader.ReadUInt32();
                var device = _wirelessDeviceService.GetDeviceInstance(serialNumber, sync, resync)
                             ?? new WirelessDevice { SerialNumber = serialNumber, KeeloqCounter = new KeeloqCounter { Sync = sync, Resync = resync } };
                // Number is set after creation on both paths, because neither GetDeviceInstance
                // nor the fallback object is given it.
                device.Number = number;
                extraData.WirelessDevices.Add(device);
            }

            var smartCount = reader.ReadInt32();
            for (var i = 0; i < smartCount; i++)
            {
                var sections = new List<SectionValue>();
                var sectionCount = reader.ReadInt32();
                for (var j = 0; j < sectionCount; j++)
                {
                    var section = new SectionValue { Type = (SectionType)reader.ReadInt32() };
                    var valueCount = reader.ReadInt32();
                    for (var k = 0; k < valueCount; k++)
                    {
                        section.Values.Add(reader.ReadString());
                    }

                    sections.Add(section);
                }

                // All sections are read before the device is built, so the stream stays aligned
                // even when no device comes back. A null result is dropped, so the list can be
                // shorter than the count that was written.
                var smartDevice = _smartDeviceService.CreateSmartDeviceFromSections(sections);
                if (smartDevice != null)
                {
                    extraData.SmartDevices.Add(smartDevice);
                }
            }

            extraData.UseBasicUsers = reader.ReadBoolean();
            var userCount = reader.ReadInt32();
            for (var i = 0; i < userCount; i++)
            {
                if (extraData.UseBasicUsers)
                {
                    var user = new BasicUser(false);
                    // Reads its fields straight from the shared reader at its current position.
                    user.Deserialize(reader);
                    extraData.Users.Add(user);
                }
                else
                {
                    extraData.Users.Add(ReadUser(reader));
                }
            }

            if (reader.ReadBoolean())
            {
                extraData.JsonConfiguration = JsonConvert.DeserializeObject<EmiJsonConfiguration>(reader.ReadString());
            }

            return extraData;
        }

        /// <summary>
        /// ReadUser reads Id as one byte, Category as an Int32, two strings and then Int32 key with
        /// byte value pairs, so the types written here must keep those sizes.
        /// </summary>
        private static void WriteUser(BinaryWriter writer, User user)
        {
            writer.Write(user.Id);
            writer.Write((int)user.Category);
            writer.Write(user.Name ?? string.Empty);
            writer.Write(user.Code ?? string.Empty);
            var partitions = user.Partitions ?? new Dictionary<int, byte>();
            writer.Write(partitions.Count);
            foreach (var partition in partitions)
            {
                writer.Write(partition.Key);
                writer.Write(partition.Value);
            }
        }

        private static User ReadUser(BinaryReader reader)
        {
            var user = new User
            {
                Id = reader.ReadByte(),
                Category = (UserCategoryType)reader.ReadInt32(),
                Name = reader.ReadString(),
                Code = reader.ReadString()
            };

            var partitionCount = reader.ReadInt32();
            for (var i = 0; i < partitionCount; i++)
            {
                // The index is evaluated before the right side, so the key is read before its
                // value. A repeated key keeps the last value. Partitions is used without being
                // created here, so User must supply the dictionary.
                user.Partitions[reader.ReadInt32()] = reader.ReadByte();
            }

            return user;
        }
    }
}
