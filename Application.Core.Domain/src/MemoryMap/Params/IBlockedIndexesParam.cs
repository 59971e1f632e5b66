namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// Parameters exposing their memory blocks through a read-only property.
    /// </summary>
    public interface IBlockedIndexesParam
    {
        MemoryBlock[] MemoryBlocks { get; }
    }
}
