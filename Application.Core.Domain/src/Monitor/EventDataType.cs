using System;

namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// None is 0, and data kinds follow implicitly from Integer 1 to ByteArray 4.
    /// </summary>
    public enum EventDataType
    {
        None = 0,
        Integer,
        String,
        BinaryString,
        ByteArray,
    }
} // namespace Application.Core.Domain.Monitor
