using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.MultiData;

namespace Application.Core.Jallanor
{
    /// <summary>
    /// Turns a smart-home configuration into the sector packages written to the panel.
    /// </summary>
    public interface IJallanorService
    {
        IEnumerable<MultiData> Convert(SmartHomeConfigurationInputModel inputModel);
        MultiData ConvertTestConfiguration(SmartHomeConfigurationInputModel inputModel);
    }
}
