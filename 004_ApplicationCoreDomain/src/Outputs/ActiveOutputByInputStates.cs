using System.ComponentModel;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// What a transmitter output does when one wired input changes. NoAction, Activate,
    /// ActivateWhenNetworkAvailable and Toggle are the choices offered per input; Disabled, Full,
    /// ActiveByDisarm and ActiveByArm describe the arm/disarm masks read from a configuration.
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
        [Description("Disabled")]
        Disabled = 4,
        [Description("Full")]
        Full = 5,
        [Description("ActiveByDisarm")]
        ActiveByDisarm = 6,
        [Description("ActiveByArm")]
        ActiveByArm = 7,
    }
}
