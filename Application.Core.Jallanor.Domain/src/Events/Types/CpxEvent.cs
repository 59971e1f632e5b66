using System;
using Application.Core.Utils;

namespace Application.Core.Jallanor.Domain.Events.Types
{
    public class CpxEvent : JallanorEvent, IJallanorSimpleEvent
    {
        public override JallanorEventSource Source
        {
            get
            {
                return JallanorEventSource.CPX;
            }
        }

        /// <summary>
        /// Only another CpxEvent can be equal; after that check the base compares Source, Detail
        /// and Name.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CpxEvent && base.Equals(obj);
        }

        /// <summary>
        /// Copies Name, Detail and Text; Source is fixed by the type.
        /// </summary>
        public override object Clone()
        {
            var ev = this; 

            return new CpxEvent
            {
                Name = ev.Name.StringClone(),
                Detail = ev.Detail.StringClone(),
                Text = ev.Text.StringClone()
            };
        }
    }
}
