namespace Application.Core.Interfaces
{
    /// <summary>
    /// The serial port the device reports its events and state on, separate from the
    /// configuration port.
    /// </summary>
    public interface IInformationSerialPortAdapter : ISerialPortAdapter
    {
    }
}
