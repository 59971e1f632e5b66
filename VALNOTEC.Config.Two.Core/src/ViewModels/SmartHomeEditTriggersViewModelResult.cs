using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Events;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmartHomeEditTriggersViewModelResult
    {
        public ICollection<SmartHomeTriggerObservable> SmartDevicesTriggers { get; set; }

        public ICollection<JallanorEvent> MonitoringEventsTriggers { get; set; }

        public ICollection<SmartHomeTimeTriggerObservable> TimeTriggers { get; set; }
        /// <summary>
        /// All three collections start empty rather than null, so callers can add to them or
        /// enumerate them without a null check.
        /// </summary>
        public SmartHomeEditTriggersViewModelResult()
        {
            SmartDevicesTriggers = new List<SmartHomeTriggerObservable>();
            MonitoringEventsTriggers = new List<JallanorEvent>();
            TimeTriggers = new List<SmartHomeTimeTriggerObservable>();
        }
    }
    
}
