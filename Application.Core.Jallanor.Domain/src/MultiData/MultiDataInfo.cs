namespace Application.Core.Jallanor.Domain.MultiData
{
    public class MultiDataInfo
    {
        public ushort SectorSize { get; set; }
        public ushort MaxScriptSize { get; set; }
        public byte MaxScriptsCount { get; set; }
        public uint ValidScriptsBitvector { get; set; }

        /// <summary>
        /// Tests bit index of the bitvector, e.g. index 3 tests 0x8.
        /// </summary>
        public bool IsScriptValid(byte index)
        {
            return (ValidScriptsBitvector & (1 << index)) != 0;
        }
    }
}
