// Stands in for the device: the serial side of a simulated panel's ports. While a port is open,
// what the panel sends waits for the next Read.
using System.Collections.Generic;
using System.Linq;
using Application.Core.Interfaces;

namespace Panel
{
    public abstract class PanelPort : ISerialPortAdapter
    {
        private readonly List<byte> _toSend = new List<byte>();

        protected object Lock { get; } = new object();

        public bool IsOpen { get; private set; }

        public bool IsOpening => false;

        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        public void OpenPort()
        {
            IsOpen = true;
        }

        public virtual void Close()
        {
            lock (Lock)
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
            lock (Lock)
            {
                var bytes = _toSend.Take(bytesToRead).ToArray();
                _toSend.RemoveRange(0, bytes.Length);
                return bytes;
            }
        }

        public abstract void Write(byte[] buffer);

        public void Clear()
        {
            lock (Lock)
            {
                _toSend.Clear();
            }
        }

        /// <summary>
        /// Sends the bytes if the port is open; nobody listens otherwise.
        /// </summary>
        internal void Send(IEnumerable<byte> bytes)
        {
            lock (Lock)
            {
                if (IsOpen)
                {
                    _toSend.AddRange(bytes);
                }
            }
        }
    }
}
