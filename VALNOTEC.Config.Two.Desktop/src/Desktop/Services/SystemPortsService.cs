using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using NLog;
using VALNOTEC.Config.Two.Desktop.Models;
using System.Management;

namespace VALNOTEC.Config.Two.Desktop.Services;

/// <summary>
/// Collects serial ports through WMI, then derives the Bluetooth and USB port lists from them.
/// Every refresh replaces all lists, which are read through the getters.
/// </summary>
public class SystemPortsService : ISystemPortsService
{
    #region Variables
    private class SystemPortModel
    {
        public object Name { get; set; }
        public object DeviceID { get; set; }
        public object PNPDeviceID { get; set; }
    }

    private ICollection<SystemPortModel> _allSystemPorts;

    private ICollection<SystemPort> _usbPorts;
    private ICollection<SystemPort> _avaliableBluetoothDevices;
    private ICollection<SystemPort> _pairedBluetoothDevices;
    #endregion


    #region Methods

    public ICollection<SystemPort> GetUsbPorts() => _usbPorts;

    public ICollection<SystemPort> GetPairedBluetoothDevices() => _pairedBluetoothDevices;

    public ICollection<SystemPort> GetAvailableBluetoothDevices() => _avaliableBluetoothDevices;

    /// <summary>
    /// Order matters: the Bluetooth and USB steps both read _allSystemPorts, so the WMI queries
    /// must run first. Cancellation stops a step early and leaves partial lists.
    /// </summary>
    public void RefreshAvaliablePorts(CancellationToken token)
    {
        _allSystemPorts = new List<SystemPortModel>();

        _usbPorts = new List<SystemPort>();
        _avaliableBluetoothDevices = new List<SystemPort>();
        _pairedBluetoothDevices = new List<SystemPort>();

        AddAllSystemPorts(token);

        AddBluetoothDevices(token);

        AddUSBPorts(token);
    }

    private void AddAllSystemPorts(CancellationToken token)
    {
        using ManagementObjectSearcher searcher = new("root\\CIMV2", "SELECT * FROM WIN32_SerialPort");
        using var results1 = searcher.Get();
        var allAvaliablePorts1 = results1.Cast<ManagementObject>().Select(s => new SystemPortModel
        {
            Name = s["Name"],
            DeviceID = s["DeviceID"],
            PNPDeviceID = s["PNPDeviceID"]
        });
        foreach (var port in allAvaliablePorts1)
        {
            if (token.IsCancellationRequested)
                return;
            _allSystemPorts.Add(port);
        }

        // A second query adds Plug and Play entities of one device class. A port reported by both
        // queries is kept only once in _allSystemPorts.
        using ManagementObjectSearcher searcher2 = new("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\"");
        using var results2 = searcher2.Get();
        var allAvaliablePorts2 = results2.Cast<ManagementObject>().Select(s => new SystemPortModel
        {
            Name = s["Name"],
            DeviceID = s["DeviceID"],
            PNPDeviceID = s["PNPDeviceID"]
        });
        foreach (var port in allAvaliablePorts2)
        {
            if (token.IsCancellationRequested)
                return;
            if (_allSystemPorts.Any(p => Equals(p.PNPDeviceID, port.PNPDeviceID)))
                continue;
            _allSystemPorts.Add(port);
        }
    }

    private void AddBluetoothDevices(CancellationToken token)
    {
        try
        {
            using var bluetoothClient = new BluetoothClient();
            // Discovery blocks until it ends, and cancellation does not cut it short.
            var deviceInfo = bluetoothClient.DiscoverDevices(100).ToArray();
            for (var i = 0; i < deviceInfo.Length; i++)
            {
                var device = deviceInfo[i];
                // Authenticated devices are matched to a COM port and listed as paired. All others
                // are listed as available, with only their name and address.
                if (device.Authenticated)
                {
                    var port = _allSystemPorts.FirstOrDefault(port =>
                    {
                        // The 12 characters after the last '&' are compared with the device
                        // address, e.g. "...&001122AABBCC_C00000000" gives "001122AABBCC". If
                        // there is no '&', the first 12 characters are used.
                        var pnpDeviceId = port.PNPDeviceID.ToString();
                        var startIndex = pnpDeviceId.LastIndexOf("&") + 1;
                        var length = 12;

                        // Ids with fewer than 12 characters after that point are skipped instead
                        // of making Substring throw.
                        if (startIndex + length > pnpDeviceId.Length)
                            return false;

                        var deviceAddress = pnpDeviceId.Substring(startIndex, length);

                        return deviceAddress != "000000000000" && deviceAddress == device.DeviceAddress.ToString();
                    });
                    // Name stays null when no matching COM port was found.
                    _pairedBluetoothDevices.Add(new SystemPort
                    {
                        PortType = PortType.Bluetooth,
                        Text = device.DeviceName,
                        Address = device.DeviceAddress.ToString(),
                        Name = port?.DeviceID.ToString()
                    });
                }
                else
                {
                    _avaliableBluetoothDevices.Add(new SystemPort
                    {
                        PortType = PortType.Bluetooth,
                        Text = device.DeviceName,
                        Address = device.DeviceAddress.ToString()
                    });
                }
            }
        }
        catch (Exception e)
        {
            LogManager.GetCurrentClassLogger().Error("BluetoothClient: " + e.Message);
        }
    }

    private void AddUSBPorts(CancellationToken token)
    {
        foreach (var port in _allSystemPorts)
        {
            if (token.IsCancellationRequested)
                return;
            // USB ports are those whose name contains "USB" or whose PNP id contains "FTDIBUS".
            // The display name is cut to the COM part, e.g. "USB Serial Port (COM3)" gives "COM3".
            if (port.Name.ToString().Contains("USB") || port.PNPDeviceID.ToString().Contains("FTDIBUS"))
            {
                var text = port.Name.ToString();
                var startIndex = text.IndexOf("COM");
                var endIndex = text.IndexOf(")");
                // Names that lack "COM" or ")" are kept whole.
                if (startIndex >= 0 && endIndex >= 0)
                    text = text.Substring(startIndex, endIndex - startIndex);
                var row = new SystemPort()
                {
                    PortType = PortType.USB,
                    Name = text,
                    Text = text,
                };
                _usbPorts.Add(row);
            }
        }
    }

    public bool PairDevice(SystemPort device)
    {
        BluetoothAddress.TryParse(device.Address, out var deviceAddress);
        return BluetoothSecurity.PairRequest(deviceAddress, "1234");
    }
    #endregion Methods
}
