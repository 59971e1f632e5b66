namespace Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams
{
    /// <summary>
    /// Gsm through Wifi are 0–3, while Unknown is pinned to 255, the byte maximum.
    /// </summary>
    public enum WatchdogType
    {
        Gsm,
        Gprs,
        Ethernet,
        Wifi,
        Unknown = 255,
    }
}
