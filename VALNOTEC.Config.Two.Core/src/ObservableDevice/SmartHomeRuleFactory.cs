using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Rules;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    public static class SmartHomeRuleFactory
    {
        public static SmartHomeRuleObservable Get(IJallanorRule rule)
        {
            SmartHomeRuleObservable ruleObservable = new SmartHomeRuleObservable(rule);
            // The constructor copies the rule's Events as they are and never sets
            // EventsObservable, so either one gets an empty list here when null.
            ruleObservable.Events = ruleObservable.Events ?? new List<Application.Core.Jallanor.Domain.Events.JallanorEvent>();
            ruleObservable.EventsObservable = ruleObservable.EventsObservable ?? new List<SmartHomeEventObservable>();

            return ruleObservable;
        }
    }
}
