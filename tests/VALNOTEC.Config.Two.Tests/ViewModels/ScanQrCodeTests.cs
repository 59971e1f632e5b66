/*
 * Checks that scanning a QR code from the add-zone-or-device dialog fills in the device serial
 * number. The test registers a camera over a fresh temporary folder and starts the desktop app. It
 * then moves from the start page to a new configuration for a CPX230NWB panel and opens the add
 * dialog from the zones-and-devices tab. Two PNG frames go into the folder: a blank one, then one
 * holding the code. The scan should yield the code's text and a detector type, and should leave no
 * scan view shown.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Desktop.Services;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.WirelessDevices;
using Camera;
using MvvmCross;
using StbImageWriteSharp;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;
using ZXing;
using ZXing.Common;

namespace VALNOTEC.Config.Two.Tests.ViewModels
{
    [Collection("Mvx")]
    public class ScanQrCodeTests
    {
        [Fact]
        public async Task TheQrCodeTheCameraSeesAfterAnEmptyFrameIsTheSerialNumberOfTheDeviceToAdd()
        {
            // The camera registered on the next line takes this folder, so the PNG files written
            // below are the frames it has to work with.
            var folder = Directory.CreateTempSubdirectory().FullName;
            var desktop = new DesktopStart(ConnectionType.OsmServer);
            Mvx.IoCProvider.RegisterSingleton<ICamera>(new ImageFileCamera(folder));
            await desktop.Start();
            // Shown holds the views in the order they were shown: index 0 is the main view and
            // index 1 the start page.
            var start = (StartViewModel)desktop.Shown[1];
            start.StartButtonCommand(start.StartButtons.First(b => b.RightMenuModel == typeof(NewConfigurationViewModel)));
            var newConfiguration = (NewConfigurationViewModel)desktop.Shown.Last();
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));
            ((MainViewModel)desktop.Shown[0]).LeftMenuTabs.Select(t => t.Content).OfType<ZonesAndDevicesViewModel>().Single().AddZoneOrDeviceCommand();
            var dialog = Assert.IsType<AddZoneOrDeviceDialogDesktopViewModel>(desktop.Shown.Last());

            // The QR encodes "01234567", the serial number the assertions expect, at a requested
            // 120×120 pixels.
            var qr = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 120, Height = 120 } }.Write("01234567");
            // An all-zero buffer of the same length and size gives a blank, fully transparent
            // first frame that holds no code, ahead of the QR in 2.png.
            WritePng(Path.Combine(folder, "1.png"), new byte[qr.Pixels.Length], qr.Width, qr.Height);
            WritePng(Path.Combine(folder, "2.png"), qr.Pixels, qr.Width, qr.Height);
            await dialog.ScanQrCommand();

            Assert.Equal("01234567", dialog.SerialNumberString);
            Assert.Equal(WirelessDeviceType.Detector, dialog.CurrentWirelessDeviceType);
            Assert.DoesNotContain(desktop.Shown, v => v is ScanQrCodeDesktopViewModel);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes the buffer as four-channel RGBA, so the buffer must hold width × height × 4
        /// bytes; the using block closes the stream before the camera can read the file.
        /// </summary>
        private static void WritePng(string path, byte[] pixels, int width, int height)
        {
            using (var file = File.Create(path))
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, file);
            }
        }
    }
}
