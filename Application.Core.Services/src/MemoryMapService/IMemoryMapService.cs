using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;

namespace Application.Core.Services
{
    /// <summary>
    /// Reads and writes the parameters of a Config through their wrapper classes, and turns a
    /// Config into its binary memory image and back.
    /// </summary>
    public interface IMemoryMapService
    {
        T GetParam<T>(Config config) where T : Param;

        /// <summary>
        /// Element <paramref name="index"/> of an array parameter.
        /// </summary>
        T GetParam<T>(Config config, int index) where T : Param;

        T GetParam<T>(Config config, WatchdogType watchdogType) where T : Param;

        T GetParam<T>(Config config, WatchDogServerType serverType) where T : Param;

        void SetParam<T>(Config config, object value) where T : Param;

        void SetParam<T>(Config config, object value, int index) where T : Param;

        void SetParam(Config config, Param param);

        /// <summary>
        /// With <paramref name="InPool"/> set, a parameter missing from the configuration gets
        /// its (empty) block in the data pool; otherwise the configuration is left as it is.
        /// </summary>
        T GetDtaParam<T>(Config config, bool InPool = true) where T : DtaParam;

        /// <summary>
        /// The block grows when the content no longer fits; with <paramref name="reallocate"/>
        /// it is also cut down to the content.
        /// </summary>
        void SetDtaParam(Config config, DtaParam param, bool reallocate = false);

        /// <summary>
        /// With <paramref name="checkCrc"/> the image's CRC must match. A given
        /// <paramref name="deviceType"/> is written into the device type parameter.
        /// </summary>
        Config Deserialize(byte[] data, bool checkCrc = true, DeviceType deviceType = DeviceType.None);

        /// <summary>
        /// Section offsets in the image (and in config.ConfigHeader) count from
        /// <paramref name="baseAddress"/>.
        /// </summary>
        byte[] Serialize(Config config, int baseAddress = 0);
    }
}
