namespace Application.Core.Models.MonitoringEvent
{
    /// <summary>
    /// The group a monitoring event belongs to. Each device family's events factory tags its
    /// events with the names of its own groups.
    /// </summary>
    public enum MonitoringGroupType
    {
        None,
        Event,
        /// <summary>
        /// An event that stands for a whole group of events and is shown under NameGrouped.
        /// </summary>
        EventGrouped,
        ALARM,
        Zone,
        Input,
        Inputs,
        INPUT,
        INPUTS,
        InputsOn,
        InputEvents,
        Output,
        Outputs,
        OUTPUT,
        OUTPUTS,
        Partition,
        Partitions,
        PARTITION,
        PARTITIONS,
        PartitionControlEvents,
        GSM,
        GPRS,
        GsmModemParameters,
        MODULE,
        SIM,
        Sim2,
        DSim,
        SMS
    }
}
