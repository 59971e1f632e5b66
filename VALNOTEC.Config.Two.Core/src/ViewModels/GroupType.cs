using System.ComponentModel;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Most Description texts differ from member names. For example, WiredInput uses WiredInputs
    /// and SmartTag uses SmartTagMarkers.
    /// </summary>
    public enum GroupType
    {
        [Description("DevicesWithZones")]
        DevicesWithZones
        ,
 
        [Description("WiredInputs")]
        WiredInput,
 
        [Description("WiredOutputs")]
        WiredOutput,
 
        [Description("Outputs")]
        Output,
 
        [Description("SmartTagMarkers")]
        SmartTag,
 
        [Description("RemoteControllers")]
        Remote,

        [Description("InputsOutputs")]
        InputOutput
    }
}
