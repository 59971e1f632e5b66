using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Outputs;
using Application.Core.Models.MonitoringEvent;

namespace VALNOTEC.Config.Two.Core.Utils
{
    /// <summary>
    /// Names the monitoring event rows of the event lists after the elements of the open device.
    /// An event of an input, output or partition is shown with that element's name, and only while
    /// the element exists; other events keep their own name and are always shown.
    /// </summary>
    public class MonitoringHelper
    {
        private readonly IObservableDevice _observableDevice;

        public MonitoringHelper(IObservableDevice observableDevice)
        {
            _observableDevice = observableDevice;
        }

        /// <summary>
        /// Input and output events number their element from 1 (element id + 1), partition events
        /// from 0 (the partition id). The number shown to the user is the virtual number when the
        /// event has one.
        /// </summary>
        public string GetMonitoringEventControlName(MonitoringEventModelBase monitoringEvent, bool grouped, out bool isVisible)
        {
            var name = grouped && !string.IsNullOrEmpty(monitoringEvent.NameGrouped)
                ? monitoringEvent.NameGrouped
                : monitoringEvent.Name;

            isVisible = true;
            if (monitoringEvent.DeviceEvent == null || _observableDevice == null)
                return name;

            var eventNumber = monitoringEvent.DeviceEvent.EventNumber;
            var shownNumber = monitoringEvent.VirtualNumber ?? eventNumber;

            switch (monitoringEvent.MonitoringGroupType)
            {
                case MonitoringGroupType.Input:
                {
                    var input = _observableDevice.WiredInputs?.FirstOrDefault(i => i.Id + 1 == eventNumber)
                                ?? _observableDevice.WirelessInputs?.FirstOrDefault(i => i.Id + 1 == eventNumber);
                    isVisible = input != null;
                    return isVisible ? $"{name}: {ElementName(shownNumber, input.Name)}" : $"{name}: {shownNumber}";
                }
                case MonitoringGroupType.Output:
                {
                    var output = _observableDevice.WiredOutputs?.FirstOrDefault(o => o.Id + 1 == eventNumber)
                                 ?? _observableDevice.WirelessOutputs?.FirstOrDefault(o => o.Id + 1 == eventNumber);
                    isVisible = output != null;
                    var outputName = (output as ICpxOutput)?.Name;
                    return isVisible ? $"{name}: {ElementName(shownNumber, outputName)}" : $"{name}: {shownNumber}";
                }
                case MonitoringGroupType.Partition:
                case MonitoringGroupType.PartitionControlEvents:
                {
                    var partition = _observableDevice.Partitions?.FirstOrDefault(p => p.Id == eventNumber);
                    isVisible = partition != null;
                    return isVisible ? $"{name}: {partition.DisplayNameFull}" : $"{name}: {shownNumber + 1}";
                }
                default:
                    return name;
            }
        }

        /// <summary>
        /// "3. Kitchen" for a named element, "3" for one without a name.
        /// </summary>
        public static string ElementName(int number, string elementName)
        {
            return string.IsNullOrEmpty(elementName) ? number.ToString() : $"{number}. {elementName}";
        }
    }
}
