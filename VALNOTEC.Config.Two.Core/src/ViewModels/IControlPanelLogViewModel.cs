using System;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface IControlPanelLogViewModel
    {
        /// <summary>
        /// Error display is injected as a settable callback taking the message text.
        /// </summary>
        Action<string> ActionDisplayError { get; set; }
    }
}
