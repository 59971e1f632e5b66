namespace Application.Core.Jallanor.Domain.Actions
{
    /// <summary>
    /// Kind of an action; written into the JSON copy of a rule so the concrete action type can be
    /// read back.
    /// </summary>
    public enum JallanorActionType
    {
        ZWaveSwitch,
        ZWaveMultiswitch,
        ZWaveThermostat
    }
}
