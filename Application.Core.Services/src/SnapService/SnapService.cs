/*
 * SNAP client over ISerialPortAdapter. Every member that talks to the device sends one request
 * frame and waits for one answer frame (Exchange); the packets of Domain.Snap.Packets give the
 * text of both.
 *
 * Frame (both directions):
 *   0x02 (STX) | text | CRC | 0x03 (ETX)
 *   text: UTF-8 of the packet's two-letter Command followed by its payload (GetPayload); a
 *         payload never holds 0x02 or 0x03.
 *   CRC:  CRC-32 (ICrcService) of the text bytes as 8 uppercase hexadecimal ASCII digits.
 *   Bytes before STX are skipped; a frame whose CRC does not match gives ConnectionException.
 *
 * Exchange: the input buffer is cleared, the request frame written, and the answer read until its
 * ETX; the answer must arrive within the adapter's ReadTimeout (or the timeout a member passes),
 * otherwise TimeoutException. The answer has the request's Command and is read back into the
 * request packet with ReadPayload, so the device answers each packet in the packet's own payload
 * format (e.g. "DI" 3; -> "DI" 3;0012AB34). A device that refuses a request answers with the
 * command "!" + an error character and a message as payload:
 *   !C wrong code (WrongCodeException)         !B code entry blocked (DeviceTemporarilyBlockedException)
 *   !N no signal from the device (NoSignalException, e.g. sent by the programmer)
 *   !L restoring the defaults is locked (DefaultsRestoralLockException)
 *   !A access denied (UnauthorizedAccessException)
 *   any other character: WirelessDeviceException with that character (e.g. !H).
 * The cancellation token of OpenConnection is checked before each request and while waiting.
 *
 * Requests (payload formats in each packet's comment):
 *   DI device identifiers (DeviceInfo), DM modules, PM programmer mode, CC code check, ST time,
 *   MR/MW/MC/MI memory areas (configuration image, user table, users, history sectors, smart-home
 *   sectors, firmware), HI history sector count, SI smart-home sector layout, SS run scene,
 *   FC/FS/FA/RS firmware code, swap, acceptance and restart, WI/WR/WA/WX/WL/WF radio device lists
 *   and listening (panels without SNAP-L), LI/LR/LW/LD/LE/LM/Lr/Ln SNAP-L devices and modes.
 * SNAP-L answers: LR (and the data of Lr) is always the id, ';' and the sections, even without
 * sections; LW is refused with an Error section (error character, message) instead of a "!" frame.
 * Records longer than one block move in several MR/MW packets: MR asks for Offset and the answer
 * gives the block and the record's Total; MW blocks are at most the device's
 * ScmdIdSnapMaxDataSize bytes (RecvBufferSize of the model for the configuration image).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Exceptions;
using Application.Core.Interfaces;
using Application.Core.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Client of the SNAP serial protocol. One instance serves one connection at a time.
    /// </summary>
    public partial class SnapService : ISnapService
    {
        private const byte StartOfFrame = 0x02;
        private const byte EndOfFrame = 0x03;
        private const int CrcLength = 8;
        private const int CommandLength = 2;
        private const char RefusalMark = '!';

        /// <summary>
        /// Used when the port has no read or write timeout of its own (System.IO.Ports waits
        /// forever by default).
        /// </summary>
        private const int DefaultTimeout = 3000;

        private const int PollInterval = 10;

        private readonly IMemoryMapService _memoryMapService;
        private readonly ICrcService _crcService;
        private readonly IDeviceService _deviceService;

        private ISerialPortAdapter _serialPortAdapter;
        private CancellationToken _token;
        private ConnectionFeedbackModel _feedback;

        public SnapService(ISerialPortAdapter serialPortAdapter, IMemoryMapService memoryMapService, ICrcService crcService, IDeviceService deviceService)
        {
            _serialPortAdapter = serialPortAdapter;
            _memoryMapService = memoryMapService;
            _crcService = crcService;
            _deviceService = deviceService;
        }

        public void OpenConnection(ISerialPortAdapter serialPortAdapter, CancellationToken token, ConnectionFeedbackModel feedback, bool closePortBeforeOpen)
        {
            _serialPortAdapter = serialPortAdapter;
            _token = token;
            _feedback = feedback;

            if (closePortBeforeOpen && _serialPortAdapter.IsOpen)
            {
                _serialPortAdapter.Close();
            }

            _token.ThrowIfCancellationRequested();
            _serialPortAdapter.OpenPort();

            if (_serialPortAdapter.ReadTimeout <= 0)
            {
                _serialPortAdapter.ReadTimeout = DefaultTimeout;
            }

            if (_serialPortAdapter.WriteTimeout <= 0)
            {
                _serialPortAdapter.WriteTimeout = DefaultTimeout;
            }

            _serialPortAdapter.Clear();
        }

        public void CloseConnection()
        {
            _serialPortAdapter.Close();
        }

        public void ResetCancellationToken()
        {
            _token = CancellationToken.None;
        }

        public void SetProgrammingModeRequest()
        {
            Exchange(new SnapPacket_PM { Programming = true });
        }

        public void SetDiagnosticModeRequest()
        {
            Exchange(new SnapPacket_PM { Programming = false });
        }

        public T SendAndRecievePacket<T>(T packet) where T : SnapPacketBase
        {
            return Exchange(packet);
        }

        /// <summary>
        /// Sends the packet and reads the device's answer back into it. A timeout of 0 or less
        /// means the adapter's ReadTimeout.
        /// </summary>
        private T Exchange<T>(T packet, int timeout = 0) where T : SnapPacketBase
        {
            _token.ThrowIfCancellationRequested();

            _serialPortAdapter.Clear();
            _serialPortAdapter.Write(BuildFrame(_crcService, packet.Command + packet.GetPayload()));

            var answer = ReadFrame(timeout > 0 ? timeout : _serialPortAdapter.ReadTimeout);
            _feedback?.ReceivedMessageFromDevice?.Invoke();

            if (answer.Length >= CommandLength && answer[0] == RefusalMark)
            {
                throw GetRefusal(answer[1], answer.Substring(CommandLength));
            }

            if (!answer.StartsWith(packet.Command, StringComparison.Ordinal))
            {
                throw new ConnectionException();
            }

            packet.ReadPayload(answer.Substring(packet.Command.Length));
            return packet;
        }

        public static byte[] BuildFrame(ICrcService crcService, string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            var crc = Encoding.ASCII.GetBytes(crcService.GetCrc32(body, 0, -1).ToString("X8", CultureInfo.InvariantCulture));

            var frame = new List<byte>(body.Length + CrcLength + 2) { StartOfFrame };
            frame.AddRange(body);
            frame.AddRange(crc);
            frame.Add(EndOfFrame);
            return frame.ToArray();
        }

        /// <summary>
        /// Collects the bytes the adapter delivers until a whole frame has arrived and returns its
        /// text.
        /// </summary>
        private string ReadFrame(int timeout)
        {
            var received = new List<byte>();
            var deadline = DateTime.UtcNow.AddMilliseconds(timeout);

            while (true)
            {
                _token.ThrowIfCancellationRequested();

                var chunk = _serialPortAdapter.Read();
                if (chunk.Length > 0)
                {
                    received.AddRange(chunk);

                    var start = received.IndexOf(StartOfFrame);
                    var end = start < 0 ? -1 : received.IndexOf(EndOfFrame, start + 1);
                    if (end > 0)
                    {
                        return ReadFrameText(_crcService, received.Skip(start + 1).Take(end - start - 1).ToArray());
                    }
                }
                else if (DateTime.UtcNow >= deadline)
                {
                    throw new TimeoutException($"The device did not answer within {timeout} ms.");
                }
                else
                {
                    Thread.Sleep(PollInterval);
                }
            }
        }

        /// <summary>
        /// The text of a frame's content (the bytes between STX and ETX); ConnectionException when
        /// its CRC does not match.
        /// </summary>
        public static string ReadFrameText(ICrcService crcService, byte[] content)
        {
            if (content.Length < CrcLength)
            {
                throw new ConnectionException();
            }

            var bodyLength = content.Length - CrcLength;
            var crcText = Encoding.ASCII.GetString(content, bodyLength, CrcLength);
            if (!uint.TryParse(crcText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var crc)
                || crc != crcService.GetCrc32(content, 0, bodyLength))
            {
                throw new ConnectionException();
            }

            return Encoding.UTF8.GetString(content, 0, bodyLength);
        }

        private static Exception GetRefusal(char errorCode, string message)
        {
            switch (errorCode)
            {
                case 'C':
                    return new WrongCodeException();
                case 'B':
                    return new DeviceTemporarilyBlockedException();
                case 'N':
                    return new NoSignalException();
                case 'L':
                    return new DefaultsRestoralLockException();
                case 'A':
                    return new UnauthorizedAccessException(message);
                default:
                    return new WirelessDeviceException(errorCode, message);
            }
        }
    }
}
