using System;
using Application.Core.Domain.Connection;
using Application.Core.Interfaces;

namespace Application.Core.Models
{
    /// <summary>
    /// Base of the saved connections. Each kind sets its Type and Group and copies itself in
    /// Clone.
    /// </summary>
    public abstract class ConnectionBase : IConnection, IGroupedModel, ICloneable
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public ConnectionType Type { get; set; }
        /// <summary>
        /// True for the connection the application uses.
        /// </summary>
        public bool IsSelected { get; set; }
        public ModelGroup Group { get; set; }

        public abstract object Clone();
    }
}
