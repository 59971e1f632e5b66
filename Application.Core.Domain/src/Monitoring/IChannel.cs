using System;

namespace Application.Core.Domain.Monitoring
{
    /// <summary>
    /// Reporting channel whose Type is fixed per implementation and whose Priority is a byte,
    /// 0–255.
    /// </summary>
    public interface IChannel : ICloneable
    {
        byte Priority { get; set; }
        ChannelType Type { get; }
    }
} // namespace Application.Core.Domain.Monitoring
