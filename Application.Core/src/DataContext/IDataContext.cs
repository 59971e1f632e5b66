using Application.Core.Domain.Device;

namespace Application.Core.DataContext
{
    /// <summary>
    /// The devices the application works on, shared by every view model.
    /// </summary>
    public interface IDataContext
    {
        /// <summary>
        /// The configuration being edited.
        /// </summary>
        IDevice CurrentContext { get; set; }

        /// <summary>
        /// The configuration last read from or written to the connected device.
        /// </summary>
        IDevice DeviceContext { get; set; }

        /// <summary>
        /// The configuration last loaded from or saved to a file.
        /// </summary>
        IDevice FileContext { get; set; }

        /// <summary>
        /// Editable copy of CurrentContext.
        /// </summary>
        IObservableDevice ObservableDevice { get; set; }

        /// <summary>
        /// ObservableDevice when it is a control panel, otherwise null.
        /// </summary>
        ICpxObservableDevice CpxObservableDevice { get; }

        /// <summary>
        /// ObservableDevice when it is a transmitter, otherwise null.
        /// </summary>
        ITransmitterObservableDevice TransmitterObservableDevice { get; }
    }
}
