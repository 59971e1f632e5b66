/*
 * Serves the smart-home layer: it reports the sector layout, reads, writes and clears sectors
 * through the shared memory helpers without an access code, and starts scenes by name.
 */
using Application.Core.Domain.Snap.Packets;
using Application.Core.Jallanor.Domain.MultiData;

namespace Application.Core.Services
{
    /// <summary>
    /// Smart-home sectors (serialized MultiData) and scenes.
    /// </summary>
    public partial class SnapService
    {
        public MultiDataInfo GetSectorsInfo()
        {
            var answer = Exchange(new SnapPacket_SI());

            return new MultiDataInfo
            {
                SectorSize = answer.SectorSize,
                MaxScriptSize = answer.MaxScriptSize,
                MaxScriptsCount = answer.MaxScriptsCount,
                ValidScriptsBitvector = answer.ValidScriptsBitvector
            };
        }

        /// <summary>
        /// Null when the sector holds nothing.
        /// </summary>
        public byte[] ReadSector(byte index)
        {
            // ReadMemory asks for blocks from offset 0 until the answer's total has arrived; an
            // empty block before that total throws ConnectionException.
            return ReadMemory(SnapMemoryArea.Sector, index, null);
        }

        public bool WriteSector(byte index, byte[] data)
        {
            // With no block size given, WriteMemory splits data by the device's reported maximum
            // data size.
            return WriteMemory(SnapMemoryArea.Sector, index, null, data);
        }

        public bool ClearSector(byte index)
        {
            return ClearMemory(SnapMemoryArea.Sector, index, null);
        }

        public void ClearAllSectors()
        {
            // AllIndexes clears every sector in one MC request, and unlike ClearSector the
            // device's result is dropped.
            ClearMemory(SnapMemoryArea.Sector, SnapMemoryPacketBase.AllIndexes, null);
        }

        public bool RunScene(string name)
        {
            return Exchange(new SnapPacket_SS { Name = name }).Result;
        }
    }
}
