using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    public static class ObservableDeviceFactory
    {
        /// <summary>
        /// CPX devices are tested first, so a device implementing both interfaces becomes a
        /// CpxObservableDevice. Any other device yields null.
        /// </summary>
        public static IObservableDevice Create(IDevice device, MonitoringEventGroupsModel monitoringEventGroups)
        {
            IObservableDevice ret = null;

            if (device is ICpxDevice cpxDevice)
            {
                ret = new CpxObservableDevice(cpxDevice, monitoringEventGroups);
            }
            else if (device is ITransmitterDevice cpxTransmitter)
            {
                ret = new TransmitterObservableDevice(cpxTransmitter, monitoringEventGroups);
            }

            return ret;
        }
    }
}
