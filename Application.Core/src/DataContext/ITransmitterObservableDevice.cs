using System.Collections.ObjectModel;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace Application.Core.DataContext
{
    /// <summary>
    /// Observable transmitter: adds the SMS notifications, phone numbers and event messages.
    /// </summary>
    public interface ITransmitterObservableDevice : IObservableDevice
    {
        ObservableCollection<TransmitterSmsNotificationModel> SmsNotifications { get; set; }
        ObservableCollection<string> PhoneNumbers { get; set; }
        ObservableCollection<string> Messages { get; set; }
    }
}
