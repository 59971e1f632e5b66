using Application.Core.Domain.Device;

namespace Application.Core.DataContext
{
    /// <summary>
    /// Holds the devices the application works on. Registered once, so every view model sees the
    /// same devices.
    /// </summary>
    public class DataContext : IDataContext
    {
        public IDevice CurrentContext { get; set; }

        public IDevice DeviceContext { get; set; }

        public IDevice FileContext { get; set; }

        public IObservableDevice ObservableDevice { get; set; }

        public ICpxObservableDevice CpxObservableDevice => ObservableDevice as ICpxObservableDevice;

        public ITransmitterObservableDevice TransmitterObservableDevice => ObservableDevice as ITransmitterObservableDevice;
    }
}
