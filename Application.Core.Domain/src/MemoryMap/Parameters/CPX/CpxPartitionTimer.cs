using System;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;

namespace Application.Core.Domain.MemoryMap.Parameters.CPX
{
    /// <summary>
    /// A partition's daily timer: time of day in minutes after midnight (low 16 bits); bit 31
    /// enables the timer.
    /// </summary>
    public abstract class CpxPartitionTimer : DwordParam
    {
        protected CpxPartitionTimer(int index)
            : base(index)
        {
        }

        public TimeSpan Time
        {
            get => TimeSpan.FromMinutes(Value & 0xFFFF);
            set => Value = (Value & 0xFFFF0000) | (uint)((int)value.TotalMinutes & 0xFFFF);
        }

        public bool IsEnable
        {
            get => GetBit(31);
            set => SetBit(31, value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Parameters.CPX
