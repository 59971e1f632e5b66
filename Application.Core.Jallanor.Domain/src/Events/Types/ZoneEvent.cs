using Application.Core.Utils;

namespace Application.Core.Jallanor.Domain.Events.Types
{
    /// <summary>
    /// A zone event reported whether or not the zone is monitored (armed), e.g. ALARM_BEGIN with
    /// the 1-based zone number as detail.
    /// </summary>
    public class ZoneEvent : JallanorEvent, IJallanorSimpleEvent
    {
        public override JallanorEventSource Source
        {
            get
            {
                return JallanorEventSource.Monitoring;
            }
        }

        /// <summary>
        /// Only another ZoneEvent can be equal; the base then compares Source, Detail and Name.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ZoneEvent && base.Equals(obj);
        }

        public override object Clone()
        {
            var ev = this;

            return new ZoneEvent
            {
                Name = ev.Name.StringClone(),
                Detail = ev.Detail.StringClone(),
                Text = ev.Text.StringClone()
            };
        }
    }
}
