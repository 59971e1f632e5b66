using System;
using System.Linq;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;
using Application.Core.Utils;

namespace Application.Core.Services
{
    /// <summary>
    /// Identification, access code, clock and configuration memory of the device.
    /// </summary>
    public partial class SnapService
    {
        /// <summary>
        /// The model whose hardware rule matches the identifiers the device reports (unsupported
        /// models too); null when none does.
        /// </summary>
        public IDevice GetDevice()
        {
            return _deviceService.GetDeviceUsingBasicInfo(
                GetDeviceInfo(DeviceInfo.ScmdIdProdId).HexToUInt(),
                GetDeviceInfo(DeviceInfo.ScmdIdProdVer).HexToUInt(),
                GetDeviceInfo(DeviceInfo.ScmdIdSnapSoftModules).HexToUInt(),
                GetDeviceInfo(DeviceInfo.ScmdIdFlashSize).HexToUInt(),
                true);
        }

        public DeviceType GetDeviceType()
        {
            return GetDevice()?.Type ?? DeviceType.None;
        }

        public string GetDeviceInfo(DeviceInfo deviceInfo)
        {
            return Exchange(new SnapPacket_DI { Info = deviceInfo }).Data;
        }

        public DeviceBasicInfo GetDeviceBasicInfo()
        {
            return new DeviceBasicInfo
            {
                Type = GetDeviceType(),
                SerialNumber = GetDeviceInfo(DeviceInfo.ScmdIdSerial),
                HardwareVersion = GetDeviceInfo(DeviceInfo.ScmdIdBoardVer),
                FirmwareVersion = GetDeviceInfo(DeviceInfo.FirmwareVersion),
                FifoVersion = (int)GetDeviceInfo(DeviceInfo.ScmdIdEfifoVersion).HexToUInt()
            };
        }

        public DeviceModules GetDeviceModules()
        {
            return new DeviceModules(Exchange(new SnapPacket_DM()).Modules);
        }

        public AuthorizationType CheckCode(string code)
        {
            return Exchange(new SnapPacket_CC { Code = code }).Authorization;
        }

        public void SetTime(DateTime dateTime)
        {
            Exchange(new SnapPacket_ST { Time = dateTime });
        }

        /// <summary>
        /// Reads the configuration memory image and turns it into a Config of the given model.
        /// </summary>
        public Config GetConfig(string code, DeviceType deviceType)
        {
            var data = ReadMemory(SnapMemoryArea.Config, 0, code);
            if (data == null)
            {
                throw new ConnectionException();
            }

            return _memoryMapService.Deserialize(data, true, deviceType);
        }

        /// <summary>
        /// Writes the configuration memory image in blocks of the model's receive buffer. To
        /// restore the defaults the configuration memory is cleared first; the device holds that
        /// answer until the restoral is confirmed on the device itself, so a timeout means the
        /// restoral waits for that confirmation (DefaultsRestoralLockException).
        /// </summary>
        public void SendConfig(Config config, DeviceProperties deviceProperties, bool isRestoreDefaults)
        {
            if (isRestoreDefaults)
            {
                try
                {
                    ClearMemory(SnapMemoryArea.Config, SnapMemoryPacketBase.AllIndexes, null);
                }
                catch (TimeoutException)
                {
                    throw new DefaultsRestoralLockException();
                }
            }

            var data = _memoryMapService.Serialize(config);
            if (!WriteMemory(SnapMemoryArea.Config, 0, null, data, deviceProperties.Hardware.RecvBufferSize))
            {
                throw new ConnectionException();
            }
        }

        /// <summary>
        /// Copies the parameters of one group from source into config; parameters of the other
        /// groups stay as config has them.
        /// </summary>
        public void UpdateConfigPart(Config config, ParamGroup group, Config source)
        {
            foreach (ParamType type in Enum.GetValues(typeof(ParamType)))
            {
                foreach (var param in source.GetParams(type).Params.Where(p => p.Group == group).ToList())
                {
                    config.Put(param);
                }
            }
        }
    }
}
