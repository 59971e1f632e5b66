using System.ComponentModel;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// What a transmitter output does when a monitoring event occurs; stored as a number per
    /// event and output.
    /// </summary>
    public enum AdvancedOutputControlAction
    {
        [Description("NoAction")]
        NoAction = 0,
        [Description("Activate")]
        Activate = 1,
        [Description("Deactivate")]
        Deactivate = 2,
        [Description("Toggle")]
        Toggle = 3,
    }
}
