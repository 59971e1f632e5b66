namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Memory of the device that the memory packets (MR, MW, MC, MI) move. Config is the
    /// configuration memory image; UserTable the whole user table of the older user commands;
    /// User one user record by user id; History one history sector (index 0 is the newest);
    /// Sector one smart-home sector (MultiData) by sector index; Firmware the new firmware image.
    /// </summary>
    public enum SnapMemoryArea
    {
        Config = 0,
        UserTable,
        User,
        History,
        Sector,
        Firmware
    }
} // namespace Application.Core.Domain.Snap.Packets
