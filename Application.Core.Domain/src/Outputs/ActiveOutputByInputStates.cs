using System.ComponentModel;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// What a transmitter output does when one wired input changes. Activate sets the input's bit
    /// in both the network-available and the no-network mask, ActivateWhenNetworkAvailable only in
    /// the first, Toggle only in the second, NoAction in neither.
    /// </summary>
    public enum ActiveOutputByInputStates
    {
        [Description("NoAction")]
        NoAction = 0,
        [Description("Activate")]
        Activate = 1,
        [Description("ActivateWhenNetworkAvailable")]
        ActivateWhenNetworkAvailable = 2,
        [Description("Toggle")]
        Toggle = 3,
    }
}
