/*
 * Builds the ordered list of progress steps for a connection task. GetItems yields the candidate
 * steps lazily: Connecting first, then the steps of the task type, with the channel only changing
 * the configuration write. GetConnectionSteps then keeps the items that apply to the device. Item
 * wraps a step value with an optional Visible rule, and a rule of null means the step always
 * applies. A task type with no case gets only the Connecting step.
 */
using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Models;
using Application.Core.Utils;

namespace Application.Core.Services.ConnectionService
{
    /// <summary>
    /// Lists the progress steps a connection task goes through, in the order the connection
    /// services report them.
    /// </summary>
    public static class ConnectionStepsHelper
    {
        /// <summary>
        /// Only WriteConfiguration looks at the channel: over Osm it leaves out the smart home
        /// configuration write.
        /// </summary>
        public enum ConnectionChannel
        {
            Snap,
            Osm
        }

        /// <summary>
        /// With a device, the steps that do not apply to it are left out; without one, every step
        /// of the task is listed and each item's Visible rule tells whether it applies.
        /// </summary>
        public static ConnectionSteps GetConnectionSteps(ConnectionChannel channel, ConnectionTaskType taskType, IDevice device)
        {
            var steps = new ConnectionSteps();

            foreach (var item in GetItems(channel, taskType))
            {
                // A step is kept when there is no device, when it has no Visible rule or when the
                // rule holds. For example, WriteConfiguration over Osm for a device that is not an
                // ICpxDevice gives Connecting, WritingDateTime, ReadingConfiguration and
                // WritingConfiguration. The device and user writes need an ICpxDevice, and Osm has
                // no smart home write.
                if (device == null || item.Visible == null || item.Visible(device))
                {
                    steps.Add(item);
                }
            }

            return steps;
        }

        private static IEnumerable<ConnectionStepItem> GetItems(ConnectionChannel channel, ConnectionTaskType taskType)
        {
            // Every task starts with Connecting, whatever its type.
            yield return Item(ConnectionStep.Connecting);

            switch (taskType)
            {
                case ConnectionTaskType.Disconnected:
                    yield return Item(ConnectionStep.ReadingConfiguration);
                    // Reading devices, users and smart home configuration only apply when the
                    // device's Support flags say so.
                    yield return Item(ConnectionStep.ReadingDevices, d => d.Properties.Support.AnyWirelessDevices);
                    yield return Item(ConnectionStep.ReadingUsers, d => d.Properties.Support.Users);
                    yield return Item(ConnectionStep.ReadingSmartHomeConfiguration, d => d.Properties.Support.SmartHomeConfiguration);
                    break;

                case ConnectionTaskType.WriteConfiguration:
                    yield return Item(ConnectionStep.WritingDateTime);
                    yield return Item(ConnectionStep.ReadingConfiguration);
                    // These writes need both an ICpxDevice and the matching Support flag; other
                    // devices skip them.
                    yield return Item(ConnectionStep.WritingDevices, d => d is ICpxDevice && d.Properties.Support.AnyWirelessDevices);
                    yield return Item(ConnectionStep.WritingUserRelated, d => d is ICpxDevice && d.Properties.Support.Users);
                    // Over Snap the smart home configuration is written between the user data and
                    // the configuration itself; over Osm it is not listed.
                    if (channel == ConnectionChannel.Snap)
                    {
                        yield return Item(ConnectionStep.WritingSmartHomeConfiguration, d => d is ICpxDevice && d.Properties.Support.SmartHomeConfiguration);
                    }

                    // The configuration itself is written last in this task.
                    yield return Item(ConnectionStep.WritingConfiguration);
                    break;

                case ConnectionTaskType.ReadConfigurationBeforeDefaultsRestoral:
                    yield return Item(ConnectionStep.WritingConfiguration);
                    break;

                case ConnectionTaskType.UpdateFirmware:
                    yield return Item(ConnectionStep.SendingFirmware);
                    yield return Item(ConnectionStep.SwappingFirmware);
                    break;

                case ConnectionTaskType.WirelessPairing:
                    yield return Item(ConnectionStep.DetectingDevice);
                    break;

                case ConnectionTaskType.TestSmartHomeSceneScriptRemotely:
                    yield return Item(ConnectionStep.WritingSmartHomeScene);
                    yield return Item(ConnectionStep.RunningSmartHomeScene);
                    break;

                case ConnectionTaskType.UpdateSmartHomeConfiguration:
                    yield return Item(ConnectionStep.WritingSmartHomeConfiguration);
                    break;

                case ConnectionTaskType.StartPairingUnpairing:
                    yield return Item(ConnectionStep.SwitchingPanelMode);
                    yield return Item(ConnectionStep.DetectingDevice);
                    yield return Item(ConnectionStep.SynchronizingData);
                    break;

                case ConnectionTaskType.ManageSmartDevice:
                    yield return Item(ConnectionStep.WritingSmartDevice);
                    break;

                case ConnectionTaskType.ReadingSmart:
                    yield return Item(ConnectionStep.ReadingSmartDevice);
                    break;

                // Both task types report the same single step.
                case ConnectionTaskType.ReadSmartDevice:
                case ConnectionTaskType.RefreshDevice:
                    yield return Item(ConnectionStep.ReadingDevices);
                    break;

                case ConnectionTaskType.RemoveSmartDevice:
                    yield return Item(ConnectionStep.RemovingDevices);
                    break;
            }
        }

        /// <summary>
        /// Each call creates a new item, so items are never shared between step lists.
        /// </summary>
        private static ConnectionStepItem Item(UniversalValue step, Func<IDevice, bool> visible = null)
        {
            return new ConnectionStepItem(step) { Visible = visible };
        }
    }
}
