/*
 * Holds the desktop connection settings for the GdProg, MiniProg and SpProg programmers and the
 * port they use. Each connection class sets its ConnectionType in the constructor, then builds a
 * list group whose id is that type's numeric value and whose title is the type's description.
 * Clone makes a new instance, copies the name with StringClone, and carries over the id, the
 * selection and the port references. The clone therefore shares its Port objects with the
 * original.
 */
using System;
using Application.Core.Domain.Connection;
using Application.Core.Models;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Desktop.Models
{
    /// <summary>
    /// Base for connections that use one Port. SpProgConnection adds a second, information port.
    /// </summary>
    public abstract class ConnectionWithPortBase : ConnectionBase
    {
        /// <summary>
        /// Порт
        /// </summary>
        public Port Port { get; set; }
    }

    /// <summary>
    /// Настройки GdProg
    /// </summary>
    public class GdProgConnection : ConnectionWithPortBase
    {
        public GdProgConnection()
        {
            // Type is set first because the group id and title below are derived from it.
            Type = ConnectionType.GdProg;
            Group = new ModelGroup
            {
                GroupId = (long)Type,
                GroupTitle = Type.EnumDescriptionToString()
            };
        }
        ///<inheritdoc/>
        public override object Clone()
        {
            // Group is not copied. The new instance's constructor builds an equal one from the
            // same type.
            var connection = new GdProgConnection
            {
                Name = Name.StringClone(),
                Id = Id,
                IsSelected = IsSelected,
                Port = Port
            };
            return connection;
        }
    }

    /// <summary>
    /// Настройки MiniProg
    /// </summary>
    public class MiniProgConnection : ConnectionWithPortBase
    {
        public MiniProgConnection()
        {
            Type = ConnectionType.MiniProg;
            Group = new ModelGroup
            {
                GroupId = (long)Type,
                GroupTitle = Type.EnumDescriptionToString()
            };
        }

        ///<inheritdoc/>
        public override object Clone()
        {
            // Port is a class, so the clone and the original point at the same Port object.
            var connection = new MiniProgConnection
            {
                Name = Name.StringClone(),
                Port = Port,
                Id = Id,
                IsSelected = IsSelected
            };
            return connection;
        }
    }

    /// <summary>
    /// Порт
    /// </summary>
    public class Port
    {
        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Текст
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Адрес
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Тип COM-порта
        /// </summary>
        public PortType? Type { get; set; }

        ///<inheritdoc/>
        public override string ToString()
        {
            // Without a Type the port shows only its Name. With one it shows the type name in
            // brackets, a space, then Text. Address never appears in this text.
            return Type == null
                ? Name
                : $"[{Type}] {Text}";
        }
    }

    /// <summary>
    /// Настройки SpProg
    /// </summary>
    public class SpProgConnection : ConnectionWithPortBase
    {
        /// <summary>
        /// Информационный порт
        /// </summary>
        public Port InformationPort { get; set; }

        public SpProgConnection()
        {
            Type = ConnectionType.SpProg;
            Group = new ModelGroup
            {
                GroupId = (long)Type,
                GroupTitle = Type.EnumDescriptionToString()
            };
        }

        ///<inheritdoc/>
        public override object Clone()
        {
            // Both ports are shared references, so changing a field of either Port through the
            // clone also changes it for the original.
            var connection = new SpProgConnection
            {
                Name = Name.StringClone(),
                Port = Port,
                InformationPort = InformationPort,
                Id = Id,
                IsSelected = IsSelected
            };
            return connection;
        }
    }
}
