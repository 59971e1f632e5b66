/*
 * Runs one firmware update attempt and turns each kind of failure into a false result. Most
 * failures also get a log entry and a message for the user. The user may be asked for a firmware
 * code, and the attempt is repeated with it. Catch clauses are matched in order, so a new
 * exception type must go above the general handler to get its own message.
 */
using System;
using System.Threading.Tasks;
using Application.Core.Exceptions;
using Application.Core.Models;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// One guarded run of the firmware update, on the worker thread that Update starts.
    /// </summary>
    public abstract partial class FirmwareUpdateBaseViewModel
    {
        /// <summary>
        /// Returns true only if the update completes without throwing. A rejected firmware code
        /// asks the user for the code and tries again with it; dismissing that prompt, or
        /// declining an incompatible firmware, cancels TokenSource. Failures after a cancellation
        /// return false without an error message.
        /// </summary>
        private async Task<bool> TryUpdateFirmware(byte[] firmwareData, FirmwarePack firmwarePack, Action closeAction, string firmwareCode = null)
        {
            try
            {
                // The first call has no code; later calls pass the code the user entered.
                UpdateFirmware(firmwareData, firmwarePack, TokenSource.Token, firmwareCode);
                return true;
            }
            catch (FirmwareUpdateException ex) when (ex.WrongFirmwareCode && !TokenSource.Token.IsCancellationRequested)
            {
                _logger.Error($"Wrong firmware code {ex}");
                // A null code means the prompt was dismissed, which is treated as a cancellation.
                var code = await AskForFirmwareCode();
                if (code == null)
                {
                    TokenSource.Cancel();
                    return false;
                }

                // Each retry recurses with the new code, so a rejected code asks again. This
                // repeats until the update succeeds, the prompt is dismissed or another exception
                // ends the run. closeAction is only passed along.
                return await TryUpdateFirmware(firmwareData, firmwarePack, closeAction, code);
            }
            catch (FirmwareIncompatibleException ex)
            {
                _logger.Error($"Incompatible firmware declined {ex}");
                // No error message is shown here; control falls through to the final return false.
                TokenSource.Cancel();
            }
            catch (WrongDeviceTypeException ex)
            {
                // Checking cancellation first means a failure caused by the cancelled run ends
                // quietly instead of showing an error.
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Wrong device type [{ex.CorrectType} - {ex.WrongType}] {ex}");
                DisplayErrorInfo(Resource.WrongDeviceType);
            }
            catch (SerialPortException ex)
            {
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Cannot start connection on selected port {ex}");
                DisplayErrorInfo(Resource.PortConnectionFailed);
            }
            catch (ConnectionException ex)
            {
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Connection failed {ex}");
                DisplayErrorInfo(Resource.ConnectionFailed);
            }
            catch (OsmClientException ex)
            {
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"OSM client exception \"{ex.Message}\" {ex}");
                DisplayErrorInfo(Resource.OsmConnectionError);
            }
            catch (NotSupportedDeviceException ex)
            {
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Device is not supported {ex}");
                DisplayErrorInfo(Resource.DeviceIsNotSupported, false);
            }
            catch (FirmwareUpdateException ex) when (ex.NoMatchingFirmware)
            {
                // A FirmwareUpdateException reaches this clause only if the wrong-code clause
                // above did not match. One with neither flag goes to the general handler below.
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"No firmware for the device in the pack {ex}");
                DisplayErrorInfo(Resource.NoFirmwareForDevice, false);
            }
            catch (Exception ex)
            {
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Problem with firmware update {ex}");
                DisplayErrorInfo(Resource.ProblemWithFirmwareUpdate);
            }

            // Every handled failure that did not return earlier ends here.
            return false;
        }
    }
}
