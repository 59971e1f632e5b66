namespace Application.Core.Interfaces.SerialPort
{
    /// <summary>
    /// Tells whether the configuration or the monitoring port is busy, taking into account that
    /// both may be the same physical port.
    /// </summary>
    public interface ISerialPortChecker
    {
        bool IsMonitoringPortInUse { get; }

        bool IsConfigurationPortInUse { get; }
    }
}
