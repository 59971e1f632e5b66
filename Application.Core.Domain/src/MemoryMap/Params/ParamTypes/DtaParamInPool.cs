namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// The block a DTA parameter occupies in the device's data pool: AllocatedBytes are
    /// reserved, the first UsedBytes of Data are the parameter's content.
    /// </summary>
    public class DtaParamInPool
    {
        public int AllocatedBytes { get; set; }

        public int UsedBytes { get; set; }

        public byte[] Data { get; set; }

        public DtaParamInPool Copy()
        {
            var data = new byte[UsedBytes];
            if (Data != null)
            {
                System.Array.Copy(Data, data, System.Math.Min(UsedBytes, Data.Length));
            }

            return new DtaParamInPool { AllocatedBytes = AllocatedBytes, UsedBytes = UsedBytes, Data = data };
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
