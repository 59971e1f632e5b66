// Stands in for the device: the port a simulated panel reports its events on
// (IInformationSerialPortAdapter). While the port is open, what the panel sends waits here for the
// next Read; the panel takes nothing written to it.
using System.Collections.Generic;
using System.Linq;
using Application.Core.Interfaces;

namespace Panel
{
    public class InformationPort : IInformationSerialPortAdapter
    {
        private readonly List<byte> _toSend = new List<byte>();

        internal InformationPort()
        {
        }

        public bool IsOpen { get; private set; }

        public bool IsOpening => false;

        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        public void OpenPort()
        {
            IsOpen = true;
        }

        public void Close()
        {
            lock (_toSend)
            {
                IsOpen = false;
                _toSend.Clear();
            }
        }

        public byte[] Read()
        {
            return Read(int.MaxValue);
        }

        public byte[] Read(int bytesToRead)
        {
            lock (_toSend)
            {
                var bytes = _toSend.Take(bytesToRead).ToArray();
                _toSend.RemoveRange(0, bytes.Length);
                return bytes;
            }
        }

        public void Write(byte[] buffer)
        {
        }

        public void Clear()
        {
            lock (_toSend)
            {
                _toSend.Clear();
            }
        }

        /// <summary>
        /// Sends the bytes if the port is open; nobody listens otherwise.
        /// </summary>
        internal void Send(IEnumerable<byte> bytes)
        {
            lock (_toSend)
            {
                if (IsOpen)
                {
                    _toSend.AddRange(bytes);
                }
            }
        }
    }
}
