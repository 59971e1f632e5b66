/*
 * Answers capacity questions about the open device: how many inputs of each kind it holds against
 * the limits in its Counts, and which line number is free. Each call reads
 * _context.ObservableDevice anew and nothing is cached, so results follow whichever device the
 * context holds at that moment. Free lines come from FreeNumber.GetFirst, which tries 0, 1, 2 and
 * so on, asks IsLineFree each time, and returns the lowest unused number.
 */
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.WirelessDevices.Keypads;
using Application.Core.Domain.WirelessDevices.MotionDetectors.Models;

namespace Application.Core.Services
{
    /// <summary>
    /// Counts and free line numbers of the open device's inputs. Line ids are zero-based and one
    /// pool is shared by wired inputs, wireless inputs, wireless output devices and smart-device
    /// inputs.
    /// </summary>
    public class InputService : IInputService
    {
        private readonly IDataContext _context;

        public InputService(IDataContext context)
        {
            _context = context;
        }

        public short GetAvailableWiredLineId()
        {
            return (short)FreeNumber.GetFirst(_context.ObservableDevice.Counts.WiredInputs, IsLineFree);
        }

        public uint GetAvailableWirelessLineId()
        {
            return (uint)FreeNumber.GetFirst(_context.ObservableDevice.Counts.Zones, IsLineFree);
        }

        public bool IsAvailableWirelessLine()
        {
            var device = _context.ObservableDevice;
            // Uses the same range and test as GetAvailableWirelessLineId, but returns false
            // instead of throwing. A Zones count of 0 gives false.
            return Enumerable.Range(0, device.Counts.Zones).Any(IsLineFree);
        }

        public int GetCurrentCountDetectors()
        {
            // Keypads and Pircam detectors are left out here because each has its own count and
            // limit below.
            return _context.ObservableDevice.WirelessInputs.Count(i => !IsKeypad(i) && !IsPircam(i));
        }

        public int GetMaxCountDetectors()
        {
            return _context.ObservableDevice.Counts.Zones;
        }

        public int GetCurrentCountDetectorsPircam()
        {
            return _context.ObservableDevice.WirelessInputs.Count(IsPircam);
        }

        public int GetMaxCountDetectorsPircam()
        {
            return _context.ObservableDevice.Counts.WirelessInputsDetectorsPircam;
        }

        public int GetCurrentCountKeypads()
        {
            return _context.ObservableDevice.WirelessInputs.Count(IsKeypad);
        }

        public int GetMaxCountKeypads()
        {
            return _context.ObservableDevice.Counts.WirelessKeypads;
        }

        public int GetCurrentCountSirens()
        {
            return _context.ObservableDevice.WirelessOutputs.Count;
        }

        public int GetMaxCountSirens()
        {
            return _context.ObservableDevice.Counts.WirelessOutputs;
        }

        public int GetCurrentCountWired()
        {
            return _context.ObservableDevice.WiredInputs.Count;
        }

        public int GetMaxCountWired()
        {
            return _context.ObservableDevice.Counts.WiredInputs;
        }

        private bool IsLineFree(int id)
        {
            var device = _context.ObservableDevice;
            // One line number is compared against four fields: Id for wireless and wired inputs,
            // WirelessDevice.Number for outputs, and LineIn for smart-device inputs. A match in
            // any of them makes the line taken.
            return !device.WirelessInputs.Any(i => i.Id == id)
                   && !device.WirelessOutputs.Any(o => o.WirelessDevice.Number == id)
                   && !device.WiredInputs.Any(i => i.Id == id)
                   && !device.SmartDevices.OfType<ISmartDeviceInput>().Any(i => i.LineIn == id);
        }

        private static bool IsKeypad(IWirelessInput input)
        {
            return input.WirelessDevice is Keypad;
        }

        private static bool IsPircam(IWirelessInput input)
        {
            return input.WirelessDevice is Pircam30MotionDetector;
        }
    }
}
