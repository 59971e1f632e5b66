using Application.Core.Jallanor.Domain.Configuration;

namespace Application.Core.Domain.Emi
{
    /// <summary>
    /// The part of an EMI file that is kept as JSON: the smart home configuration of a panel.
    /// </summary>
    public class EmiJsonConfiguration
    {
        public SmartHomeConfiguration SmartHomeConfiguration { get; set; }
    }
} // namespace Application.Core.Domain.Emi
