namespace Application.Core.Models.MonitoringEvent
{
    /// <summary>
    /// The group a monitoring event belongs to. Every events factory tags the events of inputs,
    /// outputs and partitions with the one name of that group, which the pages look for.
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
        Input,
        Output,
        Partition,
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
