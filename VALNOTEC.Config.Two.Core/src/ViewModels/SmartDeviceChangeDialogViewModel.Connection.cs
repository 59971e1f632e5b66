using System;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Exceptions;
using Application.Core.Models;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The guarded run of one smart device change.
    /// </summary>
    public partial class SmartDeviceChangeDialogViewModel
    {
        /// <summary>
        /// Runs the change chosen in Prepare: pairing or unpairing, refreshing the device list, or
        /// removing devices (all of them, i.e. a module reset, when DevicesToRemove is null). A
        /// rejected code or a blocked device asks for the code again and retries; other failures
        /// are shown in the dialog and return false. Failures after a cancellation return false
        /// without a message, because the cancel path closes the dialog.
        /// </summary>
        private async Task<bool> TryWriteCommand()
        {
            try
            {
                switch (_connectionMode)
                {
                    case ConnectionTaskType.StartPairingUnpairing:
                        WritePairUnpair();
                        break;
                    case ConnectionTaskType.RefreshDevice:
                        WriteRefreshDevices();
                        break;
                    default:
                        WriteRemoveDevices();
                        break;
                }

                // Keeps the finished progress on screen for a second before the dialog closes.
                Thread.Sleep(1000);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (WrongCodeException ex)
            {
                _logger.Error($"Wrong code {ex}");
                _codeError = true;
                return await TryWriteCommand();
            }
            catch (DeviceTemporarilyBlockedException ex)
            {
                _logger.Error($"Device temporarily blocked {ex}");
                _codeError = true;
                _deviceTemporarilyBlocked = true;
                return await TryWriteCommand();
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
            catch (Exception ex)
            {
                if (TokenSource.Token.IsCancellationRequested)
                    return false;

                _logger.Error($"Problem with changing smart devices {ex}");
                DisplayErrorInfo(Resource.ReadSmartDeviceError);
            }

            return false;
        }
    }
}
