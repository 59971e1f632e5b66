namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Unknown is 0 and the rest count up implicitly, so reordering renumbers them.
    /// </summary>
    public enum DeviceModem
    {
        Unknown = 0,
        SIMCOM_SIM300C,
        CINTERION_MODEM,
        WAVECOM_Q2686,
        TIBBO_EM203A,
        UBLOX_MODEM,
        QUECTEL_MODEM,
        TELIT_MODEM,
        ESPRESSIF_MODEM
    };
} // namespace Application.Core.Domain.Device
