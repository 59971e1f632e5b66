using System;
using System.Text;

namespace Application.Core.Domain.Monitor.MonitorEvents
{
    /// <summary>
    /// The data that a monitor event carries, read as an integer, a string or raw bytes. The bytes
    /// are the stored form; the integer is their first four bytes (little-endian) and the string
    /// their text up to the first zero byte.
    /// </summary>
    public class EventData
    {
        public EventDataType DataType { get; set; }

        public byte[] VByteArray { get; set; }

        public long VInteger
        {
            get
            {
                if (VByteArray == null || VByteArray.Length == 0)
                    return 0;

                var bytes = new byte[4];
                Array.Copy(VByteArray, bytes, Math.Min(4, VByteArray.Length));
                return BitConverter.ToInt32(bytes, 0);
            }
        }

        public string VString
        {
            get
            {
                if (VByteArray == null)
                    return string.Empty;

                var length = Array.IndexOf(VByteArray, (byte)0);
                if (length < 0)
                    length = VByteArray.Length;
                return Encoding.UTF8.GetString(VByteArray, 0, length);
            }
        }

        public EventData()
        {
            DataType = EventDataType.None;
            VByteArray = new byte[0];
        }

        public EventData(EventDataType dataType, byte[] bytes)
        {
            DataType = dataType;
            VByteArray = bytes ?? new byte[0];
        }

        public EventData Clone()
        {
            return new EventData(DataType, (byte[])VByteArray.Clone());
        }
    }
} // namespace Application.Core.Domain.Monitor.MonitorEvents
