/*
 * Exercises MemoryMapService on a Config held in memory. Parameters are written with SetParam and
 * SetDtaParam, turned into a byte image by Serialize and read back by Deserialize. Its second
 * argument turns the CRC check on or off, and its third sets the result's device type. The tests
 * cover plain, indexed, string, bit-field and composite watchdog parameters, parameter groups,
 * index bounds and the refusal of damaged images. Bit-field and composite parameters are changed
 * by reading them with GetParam, editing the returned object and writing it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Parameters.CPX.CustomParams;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter.DtaParams;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.Services;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Services
{
    using Config = Application.Core.Domain.MemoryMap.Config;

    public class MemoryMapServiceTests
    {
        private readonly MemoryMapService _service = new MemoryMapService(new BinarySerializeService(), new CryptographyService(), new CrcService());

        [Fact]
        public void AConfigurationWithEveryParameterTypeRoundTripsThroughItsMemoryImage()
        {
            var config = new Config();
            var longText = new string('x', 300);
            _service.SetParam<CpxWifiPriority>(config, 2);
            // The last argument picks the element of an indexed parameter: element 3 is set, and
            // element 2 still reads 0 after the round trip.
            _service.SetParam<CpxCidAcn>(config, 0xBEEF, 3);
            _service.SetParam<CpxAlarmHistoryNotificationDisablingDelay>(config, 0xDEADBEEFu);
            _service.SetParam<CpxInstallerCode>(config, "123456");
            _service.SetParam<CpxWiFiNetworkParametersDns1>(config, "255.255.255.255");
            _service.SetParam<CpxInputName>(config, "Wejście główne", 5);
            _service.SetParam<CpxPrimaryNameApn>(config, "internet.provider.example");
            _service.SetParam<CpxSmsMessage>(config, "Alarm in zone {1}", 15);
            _service.SetParam(config, new Str256Param { Value = "Server certificate name" });
            // A 300-character value in StrParam comes back whole after the round trip.
            _service.SetParam(config, new StrParam { Value = longText });

            // The messages are read, changed on the returned object and written back, and the
            // empty middle message survives as an empty string.
            var messages = _service.GetDtaParam<TransmitterEventMessages>(config);
            messages.Messages = new List<string> { "Alarm", "", "Pożar" };
            _service.SetDtaParam(config, messages);
            var sensitivity = _service.GetDtaParam<TransmitterInputsSensitivity>(config);
            // Only index 3 is set. The restored list still has 33 entries, with index 4 at 0.
            sensitivity.Values[3] = 25;
            _service.SetDtaParam(config, sensitivity);

            // Only the Gprs element is edited; the Wifi element read later stays at 0, so the
            // elements do not share storage.
            var watchdog = _service.GetParam<CpxWatchdogSettingsParam>(config, WatchdogType.Gprs);
            watchdog.Timeout.Value = 180000;
            watchdog.Options.IsDeviceReset = true;
            _service.SetParam(config, watchdog);

            var image = _service.Serialize(config);
            var restored = _service.Deserialize(image);

            Assert.Equal(2, _service.GetParam<CpxWifiPriority>(restored).Value);
            Assert.Equal(0xBEEF, _service.GetParam<CpxCidAcn>(restored, 3).Value);
            Assert.Equal(0, _service.GetParam<CpxCidAcn>(restored, 2).Value);
            Assert.Equal(0xDEADBEEFu, _service.GetParam<CpxAlarmHistoryNotificationDisablingDelay>(restored).Value);
            Assert.Equal("123456", _service.GetParam<CpxInstallerCode>(restored).Value);
            Assert.Equal("255.255.255.255", _service.GetParam<CpxWiFiNetworkParametersDns1>(restored).Value);
            Assert.Equal("Wejście główne", _service.GetParam<CpxInputName>(restored, 5).Value);
            Assert.Equal("internet.provider.example", _service.GetParam<CpxPrimaryNameApn>(restored).Value);
            Assert.Equal("Alarm in zone {1}", _service.GetParam<CpxSmsMessage>(restored, 15).Value);
            Assert.Equal("Server certificate name", _service.GetParam<Str256Param>(restored).Value);
            Assert.Equal(longText, _service.GetParam<StrParam>(restored).Value);
            Assert.Equal(new[] { "Alarm", "", "Pożar" }, _service.GetDtaParam<TransmitterEventMessages>(restored).Messages);
            var restoredSensitivity = _service.GetDtaParam<TransmitterInputsSensitivity>(restored).Values;
            Assert.Equal(33, restoredSensitivity.Count);
            Assert.Equal(25u, restoredSensitivity[3]);
            Assert.Equal(0u, restoredSensitivity[4]);

            var restoredWatchdog = _service.GetParam<CpxWatchdogSettingsParam>(restored, WatchdogType.Gprs);
            Assert.Equal(180000u, restoredWatchdog.Timeout.Value);
            Assert.True(restoredWatchdog.Options.IsDeviceReset);
            Assert.Equal(0u, _service.GetParam<CpxWatchdogSettingsParam>(restored, WatchdogType.Wifi).Timeout.Value);

            // Input names are Str32 parameters found at InputName plus the element index, here 5,
            // and they belong to the DevicesWithZone group.
            Assert.Equal(ParamGroup.DevicesWithZone, restored.Find(ParamType.Str32, CpxParamIndexes.InputName + 5).Group);
            // ParamsGroupMatches compares one group between the restored and the original config,
            // and both groups touched here must match.
            Assert.True(restored.ParamsGroupMatches(config, ParamGroup.Settings));
            Assert.True(restored.ParamsGroupMatches(config, ParamGroup.DevicesWithZone));
            Assert.Equal(DeviceType.CPX230NWB, _service.Deserialize(image, true, DeviceType.CPX230NWB).DeviceType);
        }

        [Fact]
        public void ABitFieldParameterReadsBackTheFlagsThatWereSetAndKeepsTheOthers()
        {
            var config = new Config();
            // Index 7 is edited in two read-modify-write passes. The second pass reads back the
            // first pass's flags, so setting IsDisabled keeps IsChime and the partition flag.
            var options = _service.GetParam<CpxInputOptions>(config, 7);
            options.IsChime = true;
            options.IsIgnoreDuringArming = true;
            options.SetPartition(2, true);
            _service.SetParam(config, options);

            var disabling = _service.GetParam<CpxInputOptions>(config, 7);
            disabling.IsDisabled = true;
            disabling.IsIgnoreDuringArming = false;
            _service.SetParam(config, disabling);

            var stored = _service.GetParam<CpxInputOptions>(_service.Deserialize(_service.Serialize(config)), 7);
            Assert.True(stored.IsDisabled);
            Assert.True(stored.IsChime);
            Assert.False(stored.IsIgnoreDuringArming);
            Assert.False(stored.IsAlarmAfterTimeForExit);
            // Three flags stay set, at bits 0, 4 and 18: 1 + 16 + 262144 = 262161, or 0x40011.
            Assert.Equal((1u << 0) | (1u << 4) | (1u << 18), stored.Value);
            // Element 6 was never written, so it reads 0.
            Assert.Equal(0u, _service.GetParam<CpxInputOptions>(config, 6).Value);

            var watchdogOptions = new TransmitterWatchdogOptionsParam();
            // SelectElement picks the watchdog element that the options object writes to, and
            // reading with the Ethernet index finds the flags set here.
            watchdogOptions.SelectElement((int)WatchdogType.Ethernet);
            watchdogOptions.IsSubmoduleReset = true;
            watchdogOptions.SetActivateOutput(3, true);
            watchdogOptions.SetImmediatelyActivateOutput(1, true);
            _service.SetParam(config, watchdogOptions);

            var storedWatchdogOptions = _service.GetParam<TransmitterWatchdogOptionsParam>(config, (int)WatchdogType.Ethernet);
            Assert.True(storedWatchdogOptions.IsSubmoduleReset);
            Assert.False(storedWatchdogOptions.IsDeviceReset);
            // The activate and immediately-activate output lists stay apart: output 3 is set only
            // in the first and output 1 only in the second.
            Assert.True(storedWatchdogOptions.GetActivateOutput(3));
            Assert.False(storedWatchdogOptions.GetActivateOutput(1));
            Assert.True(storedWatchdogOptions.GetImmediatelyActivateOutput(1));
            Assert.False(storedWatchdogOptions.GetImmediatelyActivateOutput(3));
        }

        [Fact]
        public void AnIndexedParameterKeepsItsElementsApartFromEachOtherAndFromItsNeighbours()
        {
            var config = new Config();
            _service.SetParam<CpxBackupServerPhoneNumber>(config, "+48111");
            _service.SetParam<CpxNetworkParameterWifiName>(config, "HomeWifi");
            // Every input name from 0 to InputNameCount - 1 is written, and then element 1 is
            // overwritten.
            for (var i = 0; i < CpxParamIndexes.InputNameCount; i++)
            {
                _service.SetParam<CpxInputName>(config, $"Zone {i + 1}", i);
            }

            _service.SetParam<CpxInputName>(config, "Garage", 1);

            var restored = _service.Deserialize(_service.Serialize(config));
            Assert.Equal("Zone 1", _service.GetParam<CpxInputName>(restored, 0).Value);
            Assert.Equal("Garage", _service.GetParam<CpxInputName>(restored, 1).Value);
            Assert.Equal("Zone 3", _service.GetParam<CpxInputName>(restored, 2).Value);
            Assert.Equal("Zone 128", _service.GetParam<CpxInputName>(restored, 127).Value);
            Assert.Equal("+48111", _service.GetParam<CpxBackupServerPhoneNumber>(restored).Value);
            Assert.Equal("HomeWifi", _service.GetParam<CpxNetworkParameterWifiName>(restored).Value);
            // The Str32 count is all input names plus the phone number and the WiFi name. So those
            // two are Str32 parameters too, and the overwrite replaced an entry rather than adding
            // one.
            Assert.Equal(CpxParamIndexes.InputNameCount + 2, restored.Str32Params.Count);

            // One past the last element on read, and -1 on write, both throw
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => _service.GetParam<CpxInputName>(restored, CpxParamIndexes.InputNameCount));
            Assert.Throws<ArgumentOutOfRangeException>(() => _service.SetParam<CpxInputName>(restored, "Outside", -1));
        }

        [Fact]
        public void ACorruptedImageIsRefusedUnlessItsCrcIsNotChecked()
        {
            var config = new Config();
            _service.SetParam<CpxInstallerCode>(config, "1111");
            var image = _service.Serialize(config);
            // The first place where "1111" appears in the image is located, which works only
            // because the memory image stores the code as plain ASCII; First throws otherwise.
            var codeAt = Enumerable.Range(0, image.Length - 4).First(i => Encoding.ASCII.GetString(image, i, 4) == "1111");
            image[codeAt] = (byte)'9';

            // With the CRC checked, the changed byte makes the image invalid; with the check off,
            // the changed code reads as 9111.
            Assert.Throws<InvalidDataException>(() => _service.Deserialize(image));
            Assert.Equal("9111", _service.GetParam<CpxInstallerCode>(_service.Deserialize(image, false)).Value);

            Assert.Throws<InvalidDataException>(() => _service.Deserialize(new byte[] { 1, 2, 3 }));
            var notAnImage = new byte[32];
            // Thirty-two bytes that form no image are refused even with the CRC check off, so
            // Deserialize checks more than the CRC.
            Assert.Throws<InvalidDataException>(() => _service.Deserialize(notAnImage, false));
        }
    }
}
