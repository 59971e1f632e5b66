using System.Collections.Generic;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// Transmitter output: reaction time, the failures that switch it on, the phone numbers that
    /// may switch it, and one state per wired input.
    /// </summary>
    public interface ITransmitterWiredOutput : IOutput
    {
        uint ReactionTime { get; set; }
        bool ActivateWhenMobileDataWatchdog { get; set; }
        bool ActivateWhenMobileNetworkWatchdog { get; set; }
        bool ActivateWhenWifiDataWatchdog { get; set; }
        bool ActivateWhenEthernetWatchdog { get; set; }
        bool ActivateWhenNoConnectionToServer { get; set; }
        bool ActivateWhenNoGsmSignal { get; set; }
        bool ActivateWhenNoWifiSignal { get; set; }
        IList<string> ActivatePhoneNumbers { get; set; }
        IList<ActiveOutputByInputStates> ActiveOutputByInputStates { get; set; }
    }
}
