using System.IO;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams
{
    /// <summary>
    /// One watchdog (selected by WatchdogType): its timeout in 10 ms units, 0 meaning inactive,
    /// and its options. It is stored as those two parameters; this object stands for the pair.
    /// </summary>
    public abstract class WatchdogSettingsParam<TTimeoutParam, TOptionsParam> : Param, ICompositeParam
        where TTimeoutParam : DwordParam
        where TOptionsParam : WatchdogOptionsParam
    {
        protected WatchdogSettingsParam(WatchdogType watchdogType, TTimeoutParam timeout, TOptionsParam options)
            : base(timeout.Index)
        {
            WatchdogType = watchdogType;
            Timeout = timeout;
            Options = options;
        }

        public WatchdogType WatchdogType { get; }

        public TTimeoutParam Timeout { get; }

        public TOptionsParam Options { get; }

        /// <summary>
        /// Timeout offered when the watchdog is switched on while the stored one is 0.
        /// </summary>
        public abstract uint DefaultTimeout { get; }

        public override ParamType ParamType => Timeout.ParamType;

        public Param[] Parts => new Param[] { Timeout, Options };

        public override void AssignValue(object value)
        {
            Timeout.AssignValue(value);
        }

        public override Param ToStored()
        {
            return Timeout.ToStored();
        }

        public override void CopyValueFrom(Param source)
        {
            Timeout.CopyValueFrom(source);
        }

        public override bool ValueEquals(Param other)
        {
            return Timeout.ValueEquals(other);
        }

        public override void ReadValue(BinaryReader reader)
        {
            Timeout.ReadValue(reader);
            Options.ReadValue(reader);
        }

        public override void WriteValue(BinaryWriter writer)
        {
            Timeout.WriteValue(writer);
            Options.WriteValue(writer);
        }

        /// <summary>
        /// A new <typeparamref name="TParam"/> pointed at the element of the watchdog.
        /// </summary>
        protected static TParam CreateElement<TParam>(WatchdogType watchdogType)
            where TParam : Param, new()
        {
            var param = new TParam();
            param.SelectElement((int)watchdogType);
            return param;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams
