using System.Collections.Generic;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;

namespace Application.Core.Services
{
    /// <summary>
    /// Turns the SNAP sections of a smart (Z-Wave) device into a device model and back.
    /// </summary>
    public interface ISmartDeviceService
    {
        SmartDevice CreateSmartDeviceFromSections(ICollection<SectionValue> sections);
        ICollection<SmartDeviceAdvancedParameter> GetAdvancedParameters(SmartDevice device);
        ICollection<SectionValue> GetWriteSections(SmartDevice device);
        ICollection<SectionValue> GetWriteSectionsAdvanced(SmartDevice device, SmartDeviceAdvancedParameter[] parameters, IList<uint> changedIds);
        string ProductIdToManufacturerName(int productId);
        SmartDeviceAdvancedParameter SectionValueToAdvancedParameter(SectionValue section, SmartDevice device);
    }
}
