using System;
using Application.Core.Domain.Connection;

namespace Application.Core.Models
{
    /// <summary>
    /// A saved connection to a device.
    /// </summary>
    public interface IConnection
    {
        Guid Id { get; set; }
        string Name { get; set; }
        ConnectionType Type { get; set; }
        bool IsSelected { get; set; }
    }
}
