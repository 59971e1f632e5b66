namespace Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams
{
    /// <summary>
    /// Reaction of a watchdog when it fires: bit 0 resets the device, bit 1 resets only the
    /// communication submodule. Device families add their own bits above these.
    /// </summary>
    public abstract class WatchdogOptionsParam : DwordParam
    {
        protected WatchdogOptionsParam(int index)
            : base(index)
        {
        }

        public bool IsDeviceReset
        {
            get => GetBit(0);
            set => SetBit(0, value);
        }

        public bool IsSubmoduleReset
        {
            get => GetBit(1);
            set => SetBit(1, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams
