namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Explicit values leave gaps at 18–22, 25–26, 30–32 and 39–43. Inserting a member shifts every
    /// implicit value up to the next explicit one.
    /// </summary>
    public enum DeviceInfo
    {
        FirmwareVersion = 0,
        ScmdIdBootVersion,
        ScmdIdFlashSize,
        ScmdIdSerial,
        ScmdIdSerialh,
        ScmdIdProdVendId,
        ScmdIdProdId,
        ScmdIdProdVer,
        ScmdIdProdDesc,
        ScmdIdBoardVendId,
        ScmdIdBoardId,
        ScmdIdBoardVer,
        ScmdIdBoardDesc,
        ScmdIdEflashSize,
        ScmdIdEflashPageSize,
        ScmdIdEflashSigned,
        ScmdIdConfigEncoded,
        ScmdIdSnapMaxDataSize,
        ScmdIdMapBlockSize = 23,
        ScmdIdSnapSoftModules,
        ScmdIdEfifoBegin = 27,
        ScmdIdEfifoEnd,
        ScmdIdLxEfifoBegin,
        ScmdIdSysEventsBegin = 33,
        ScmdIdSysEventsEnd,
        ScmdIdEventsBegin,
        ScmdIdEventsEnd,
        ScmdIdEvents2Begin,
        ScmdIdEvents2End,
        ScmdIdEfifoVersion,
        ScmdIdRefString = 44,
        ScmdIdNvtableVersion,
        ScmdIdUsersBegin,
        ScmdIdUsersEnd,
        /// <summary>
        /// Comes to 48, which is one past UsersEnd.
        /// </summary>
        ScmdNrOfIds,

        /// <summary>
        /// Pinned to 68, outside the range counted by ScmdNrOfIds.
        /// </summary>
        FirmwareReferenceKey = 68,
    }
} // namespace Application.Core.Domain.Device
