using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types;

namespace Application.Core.Services
{
    /// <summary>
    /// Texts of the smart home configuration of the open panel.
    /// </summary>
    public class SmartHomeService : ISmartHomeService
    {
        private readonly IDataContext _context;

        public SmartHomeService(IDataContext context)
        {
            _context = context;
        }

        /// <summary>
        /// "device: what the action does", the device being the smart device on the action's
        /// node; an action on a node the panel does not know, or on no node, gives only what it does.
        /// </summary>
        public string GetActionText(JallanorAction action)
        {
            var text = action.GetActionText();
            if (!(action is JallanorActionZWave zWaveAction))
            {
                return text;
            }

            var deviceName = (_context.ObservableDevice?.SmartDevices.FirstOrDefault(d => d.Node == zWaveAction.Node)
                              ?? (_context.CurrentContext as ICpxDevice)?.SmartDevices.FirstOrDefault(d => d.Node == zWaveAction.Node))?.Name;

            return string.IsNullOrWhiteSpace(deviceName) ? text : $"{deviceName}: {text}";
        }
    }
}
