namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// A parameter that stands for several stored parameters; GetParam fills each part and
    /// SetParam stores each part.
    /// </summary>
    public interface ICompositeParam
    {
        Param[] Parts { get; }
    }
} // namespace Application.Core.Domain.MemoryMap.Params
