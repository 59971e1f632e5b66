/*
 * Declares the SNAP client's requests grouped by topic: session and mode control, device identity
 * and code checks, configuration transfer, raw packet exchange, wireless listening, per-kind
 * device lists, users, SnapL device sections, sectors and scenes, history and firmware. A serial
 * session is opened with OpenConnection and closed with CloseConnection. Most requests carry no
 * port or token of their own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Interfaces;
using Application.Core.Jallanor.Domain.MultiData;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Client of the SNAP serial protocol: one method per request the panel understands.
    /// </summary>
    public interface ISnapService
    {
        /// <summary>
        /// The cancellation token is given once here. ResetCancellationToken takes no argument, so
        /// no other token is passed in later.
        /// </summary>
        void OpenConnection(ISerialPortAdapter serialPortAdapter, CancellationToken token, ConnectionFeedbackModel feedback, bool closePortBeforeOpen);
        void CloseConnection();
        void ResetCancellationToken();
        void SetProgrammingModeRequest();
        void SetDiagnosticModeRequest();

        IDevice GetDevice();
        DeviceType GetDeviceType();
        string GetDeviceInfo(DeviceInfo deviceInfo);
        DeviceBasicInfo GetDeviceBasicInfo();
        DeviceModules GetDeviceModules();
        AuthorizationType CheckCode(string code);
        void SetTime(DateTime dateTime);

        Config GetConfig(string code, DeviceType deviceType);
        /// <summary>
        /// The same call serves both a normal write and a defaults restore, told apart by
        /// isRestoreDefaults.
        /// </summary>
        void SendConfig(Config config, DeviceProperties deviceProperties, bool isRestoreDefaults);
        void UpdateConfigPart(Config config, ParamGroup group, Config source);

        /// <summary>
        /// Returns the same packet type it is given, so callers get a typed reply without casting.
        /// </summary>
        T SendAndRecievePacket<T>(T packet) where T : SnapPacketBase;

        void StartListening();
        void StopListening();
        KeeloqFrameSBase ListenWirelessDevice();

        /// <summary>
        /// Detectors, sirens, smart tags and remote devices all follow one pattern: list the ids,
        /// read one by uint id, add one, remove all. Only AddDetector takes a WirelessDeviceBase
        /// rather than a WirelessDevice.
        /// </summary>
        IEnumerable<uint> GetDetectorIds();
        WirelessDevice GetDetector(uint id);
        void AddDetector(WirelessDeviceBase detector);
        void RemoveAllDetectors();
        IEnumerable<uint> GetSirenIds();
        WirelessDevice GetSiren(uint id);
        void AddSiren(WirelessDevice siren);
        void RemoveAllSirens();
        IEnumerable<uint> GetSmartTagIds();
        WirelessDevice GetSmartTag(uint id);
        void AddSmartTag(WirelessDevice smartTag);
        void RemoveAllSmartTags();
        IEnumerable<uint> GetRemoteDeviceIds();
        WirelessDevice GetRemoteDevice(uint id);
        void AddRemoteDevice(WirelessDevice remoteDevice);
        void RemoveAllRemoteDevices();

        /// <summary>
        /// User ids are bytes. Reading, adding or clearing users needs the code, while GetUsersData
        /// and AddUsers move raw user bytes without one.
        /// </summary>
        IEnumerable<byte> GetUserIds();
        User GetUser(string code, byte id);
        void AddUser(string code, User user);
        void RemoveAllUsers(string code);
        IEnumerable<byte> GetUsersData();
        void AddUsers(byte[] usersData);

        /// <summary>
        /// The send function is passed in, so the caller decides how each packet goes out, for
        /// example through SendAndRecievePacket.
        /// </summary>
        IList<uint> GetDevicesIds(SnapL_DeviceType deviceType, Func<SnapPacketBase, SnapPacketBase> sendAndRecievePacket);
        ICollection<SectionValue> GetDeviceData(uint id, out uint outId, int? mode = null);
        ICollection<SectionValue> GetDeviceSmartAdvancedData(uint id, ICollection<int> advancedParams, out uint outId);
        ICollection<SectionValue> GetSectionsFromReadPacket(SnapPacket_LR packet, int timeout, out uint id);
        SnapPacketBase GetWritePacketFromSections(ICollection<SectionValue> sections, int deviceNumber);
        SnapPacketBase GetWritePacketForSmartDevice(ICollection<SectionValue> sections);
        void WriteDeviceSnapL(SnapPacketBase packet);
        void RemoveDevices(SnapL_DeviceType deviceType);
        void SwitchMode(SnapL_ControlPanelMode mode, SnapL_DeviceType deviceType);
        SnapPacket_Lr DetectSmartDevice(int timeout);

        /// <summary>
        /// Sectors are addressed by a byte index, and WriteSector and ClearSector report success as
        /// a bool.
        /// </summary>
        MultiDataInfo GetSectorsInfo();
        byte[] ReadSector(byte index);
        bool WriteSector(byte index, byte[] data);
        bool ClearSector(byte index);
        void ClearAllSectors();
        bool RunScene(string name);

        void ReadHistoryPages(string code, DeviceType deviceType, ReadHistoryInputModel inputModel);

        string GetFirmwareReferenceKey();
        bool CheckFirmwareCode(string code);
        bool SendFirmware(byte[] firmwareData);
        bool SwapFirmware();
        void ResetDevice();
        /// <summary>
        /// The nullable result gives three outcomes, so callers must handle null as well as true
        /// and false.
        /// </summary>
        bool? CheckFirmwareWasAccepted();
    }
}
