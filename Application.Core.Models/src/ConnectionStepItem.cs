using Application.Core.Utils;
using Application.Core.Domain.Device;
using System;

namespace Application.Core.Models
{
    /// <summary>
    /// Pairs a progress step with an optional rule that decides, per device, whether the step is
    /// shown.
    /// </summary>
    public class ConnectionStepItem
    {
        public UniversalValue Step { get; set; }
        public Func<IDevice, Boolean> Visible
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// The Visible property and this field share one value, so setting either one changes both.
        /// </summary>
        public Func<IDevice, Boolean> _visible;

        public ConnectionStepItem(UniversalValue step)
        {
            this.Step = step;
            // Starts with no visibility rule. Callers must handle the null.
            _visible = null;
        }
    }
}
