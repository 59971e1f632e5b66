/*
 * Wraps the system serial port at 115200 baud with 8 data bits, no parity and one stop bit, taking
 * the port name from app configuration at each open. Read and Clear turn non-timeout failures into
 * ConnectionException, Write closes the port and rethrows, and timeouts propagate unchanged.
 * OpenPort and Close coordinate through IsOpening and _shouldBeClosed, so a close requested during
 * an open is applied right after the open ends.
 */
using System;
using System.IO.Ports;
using System.Threading;
using Application.Core.Exceptions;
using Application.Core.Interfaces;
using Application.Core.Services;

namespace VALNOTEC.Config.Two.Desktop.SerialPort
{
    public class SerialPortAdapter : System.IO.Ports.SerialPort, ISerialPortAdapter
    {
        /// <summary>
        /// Конфигурация приложения
        /// </summary>
        protected readonly IAppConfigurationService _appConfigurationService;

        /// <summary>
        /// Set by Close while an open is in progress; OpenPort checks and clears it after Open
        /// returns.
        /// </summary>
        protected bool _shouldBeClosed;

        /// <summary>
        /// True - подключение к порту открывается
        /// </summary>
        public bool IsOpening { get; protected set; }

        public SerialPortAdapter(IAppConfigurationService appConfigurationService)
        {
            _appConfigurationService = appConfigurationService;
            BaudRate = 115200;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.One;
        }

        public byte[] Read()
        {
            // Reads whatever is buffered at the moment. For example, 12 waiting bytes give a
            // 12-byte array.
            return Read(BytesToRead);
        }

        public byte[] Read(int bytesToRead)
        {
            try
            {
                // When the input buffer is empty nothing is read, whatever count was asked for,
                // and an empty array is returned.
                if (BytesToRead <= 0)
                {
                    return new byte[0];
                }
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch
            {
                // Any other failure while checking BytesToRead, such as a closed port, becomes
                // ConnectionException.
                throw new ConnectionException();
            }

            var buffer = new byte[bytesToRead];
            var read = Read(buffer, 0, bytesToRead);
            // The buffer is trimmed to the number of bytes actually read. For example, asking for
            // 64 bytes when 20 arrive yields a 20-byte array.
            Array.Resize(ref buffer, read);
            return buffer;
        }

        public void Write(byte[] buffer)
        {
            // Writing to a closed port does nothing and raises no error.
            if (IsOpen)
            {
                try
                {
                    Write(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    throw;
                }
                catch
                {
                    // The underlying port is closed through base.Close before rethrowing, so
                    // IsOpen reports false afterwards.
                    base.Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// Re-declared with new; both properties forward to the base port's timeouts.
        /// </summary>
        new public int WriteTimeout { get => base.WriteTimeout; set => base.WriteTimeout = value; }
        new public int ReadTimeout { get => base.ReadTimeout; set => base.ReadTimeout = value; }

        public virtual void OpenPort()
        {
            if (!IsOpen && !IsOpening)
            {
                try
                {
                    // The name is read again on each open, so a changed configuration takes effect
                    // at the next OpenPort.
                    PortName = _appConfigurationService.GetConnectionName();
                }
                catch (Exception e)
                {
                    throw new SerialPortException(e.Message);
                }
                IsOpening = true;
                try
                {
                    Open();
                }
                catch
                {
                    //иногда ставища возникает при открытии и следующий вызов исправляет ошибку
                    Thread.Sleep(1000);
                    // There is only one retry. If this second Open also throws, the exception
                    // leaves OpenPort, and finally still clears IsOpening.
                    Open();
                }
                finally
                {
                    IsOpening = false;
                }
                if (_shouldBeClosed)
                {
                    if (IsOpen)
                    {
                        // This calls this class's Close, which sees IsOpen and closes the base
                        // port.
                        Close();
                    }
                    _shouldBeClosed = false;
                }
            }
            if (IsOpening)
            {
                _shouldBeClosed = false;
                // A caller arriving while another thread is opening cancels any pending deferred
                // close and waits in 100 ms steps until that open ends.
                while (IsOpening)
                {
                    Thread.Sleep(100);
                }
            }
        }

        new public void Close()
        {
            if (IsOpen)
            {
                base.Close();
                return;
            }
            // A close requested during an open cannot act yet, so it is recorded for OpenPort to
            // apply.
            if (IsOpening)
            {
                _shouldBeClosed = true;
            }
        }

        new public bool IsOpen => base.IsOpen;

        /// <summary>
        /// Discards pending input by reading exactly BytesToRead bytes. It returns at once when the
        /// port is closed or has nothing buffered.
        /// </summary>
        public void Clear()
        {
            if (!IsOpen)
            {
                return;
            }

            try
            {
                if (BytesToRead <= 0)
                {
                    return;
                }
            }
            catch
            {
                throw new ConnectionException();
            }

            var buffer = new byte[BytesToRead];
            Read(buffer, 0, buffer.Length);
        }
    }
}
