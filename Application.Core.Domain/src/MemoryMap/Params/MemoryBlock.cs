namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// A run of consecutive parameter indexes: StartIndex up to StartIndex + Count - 1.
    /// </summary>
    public class MemoryBlock
    {
        public MemoryBlock()
        {
        }

        public MemoryBlock(int startIndex, int count)
        {
            StartIndex = startIndex;
            Count = count;
        }

        public int StartIndex { get; set; }

        public int Count { get; set; }

        public bool Contains(int index)
        {
            return index >= StartIndex && index < StartIndex + Count;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params
