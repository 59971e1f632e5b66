namespace Application.Core.Interfaces
{
    /// <summary>
    /// The serial port the configuration protocol talks through.
    /// </summary>
    public interface ISerialPortAdapter
    {
        bool IsOpen { get; }

        /// <summary>
        /// True while OpenPort is opening the port.
        /// </summary>
        bool IsOpening { get; }

        int ReadTimeout { get; set; }

        int WriteTimeout { get; set; }

        /// <summary>
        /// Opens the port named in the application configuration, unless it is already open.
        /// </summary>
        void OpenPort();

        void Close();

        /// <summary>
        /// Returns every byte waiting in the input buffer (an empty array if there is none).
        /// </summary>
        byte[] Read();

        /// <summary>
        /// Returns bytesToRead bytes, or an empty array if nothing is waiting.
        /// </summary>
        byte[] Read(int bytesToRead);

        /// <summary>
        /// Writes the buffer if the port is open.
        /// </summary>
        void Write(byte[] buffer);

        /// <summary>
        /// Drops whatever waits in the input buffer.
        /// </summary>
        void Clear();
    }
}
