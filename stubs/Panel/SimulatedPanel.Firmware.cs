// Stands in for the device: the firmware update of a simulated panel. A firmware image the panel
// takes is its version (4 bytes, low byte first, as FirmwareService reads it), its reference key (a
// length byte and the UTF-8 text), the code, and the CRC-32 of all that (4 bytes, low byte first).
// FC checks the firmware code, the image arrives in the Firmware memory area (MW), FS takes it when
// it is whole, right and meant for this panel, RS restarts the panel with it, and FA tells whether
// the restarted panel runs it.
using System;
using System.Linq;
using System.Text;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Services;

namespace Panel
{
    public partial class SimulatedPanel
    {
        private static readonly TimeSpan RestartTime = TimeSpan.FromMilliseconds(100);

        private byte[] _swappedFirmware;
        private bool _runsSwappedFirmware;
        private DateTime _restartEnd = DateTime.MinValue;

        /// <summary>
        /// The code a firmware update needs; null: any code.
        /// </summary>
        public string FirmwareCode { get; set; }

        /// <summary>
        /// The key of the firmware the panel takes (DI FirmwareReferenceKey); the model's name.
        /// </summary>
        public string FirmwareReferenceKey => Model.ToString();

        private bool Restarting => DateTime.UtcNow < _restartEnd;

        /// <summary>
        /// A firmware image in the form a simulated panel takes.
        /// </summary>
        public static byte[] BuildFirmware(string referenceKey, uint version, byte[] code)
        {
            var key = Encoding.UTF8.GetBytes(referenceKey);
            var image = BitConverter.GetBytes(version).Concat(new[] { (byte)key.Length }).Concat(key).Concat(code).ToArray();
            return image.Concat(BitConverter.GetBytes(new CrcService().GetCrc32(image, 0, -1))).ToArray();
        }

        private bool IsFirmwareForThisPanel(byte[] image)
        {
            if (image == null || image.Length < 9 || image.Length < 9 + image[4])
            {
                return false;
            }

            var length = image.Length - 4;
            return BitConverter.ToUInt32(image, length) == _crcService.GetCrc32(image, 0, length)
                && Encoding.UTF8.GetString(image, 5, image[4]).Equals(FirmwareReferenceKey, StringComparison.OrdinalIgnoreCase);
        }

        private void SwapFirmware(SnapPacket_FS fs)
        {
            var image = GetRecord(SnapMemoryArea.Firmware, 0);
            fs.Result = IsFirmwareForThisPanel(image);
            _swappedFirmware = fs.Result ? image : null;
        }

        /// <summary>
        /// The panel answers, then restarts: with the swapped firmware, if there is one.
        /// </summary>
        private void Restart()
        {
            _restartEnd = DateTime.UtcNow + RestartTime;
            _runsSwappedFirmware = _swappedFirmware != null;
            _memory.Remove((SnapMemoryArea.Firmware, 0));
            if (_runsSwappedFirmware)
            {
                FirmwareVersion = new FirmwareService().GetFirmwareVersion(_swappedFirmware);
                _swappedFirmware = null;
                Report(PanelEvent.FirmwareChanged);
            }

            Report(PanelEvent.Startup);
        }
    }
}
