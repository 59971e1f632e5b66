using System;

namespace VALNOTEC.Config.Two.Desktop.Models
{
    /// <inheritdoc />
    /// <summary>
    /// Класс обертка представляющая порт в системе
    /// </summary>
    public class SystemPort : IEquatable<SystemPort>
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

        public override string ToString()
        {
            return PortType != null ? $"[{PortType}] {Text}" : Name;
        }

        /// <summary>
        /// Тип COM-порта
        /// </summary>
        public PortType? PortType { get; set; }

        public bool Equals(SystemPort other)
        {
            return this.ToString().Equals(other.ToString());
        }
    }
}
