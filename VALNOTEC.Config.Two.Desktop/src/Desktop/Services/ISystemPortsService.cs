using VALNOTEC.Config.Two.Desktop.Models;
using System.Collections.Generic;
using System.Threading;

namespace VALNOTEC.Config.Two.Desktop.Services
{
    /// <summary>
    /// Lists USB ports and Bluetooth devices, both paired and discoverable, and pairs devices.
    /// </summary>
    public interface ISystemPortsService
    {
        ICollection<SystemPort> GetUsbPorts();
        ICollection<SystemPort> GetPairedBluetoothDevices();
        ICollection<SystemPort> GetAvailableBluetoothDevices();
        /// <summary>
        /// The token lets a long device scan be cancelled.
        /// </summary>
        void RefreshAvaliablePorts(CancellationToken token);
        bool PairDevice(SystemPort device);
    }
}
