using System.ComponentModel;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Each value is a maker base plus a model offset below 0x100, e.g. CPM_HONEY_V20xx = 0x300 +
    /// 32 = 0x320 (800).
    /// </summary>
    public enum SmartConnectDeviceType
    {
        /// <summary>
        /// Default code "2222" applies to none, DSC and Paradox, while every Honeywell model uses
        /// "4112".
        /// </summary>
        [Description("None")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_NOT_CONNECTED = 0,

        /// <summary>
        /// The bare base values have no Description or default code. They only anchor the models
        /// below them.
        /// </summary>
        CPM_DSC = 0x100,
        [Description("DSC 50xx")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_DSC_50xx = CPM_DSC + 16,
        [Description("DSC 14xx")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_DSC_14xx = CPM_DSC + 64,
        [Description("DSC 15xx")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_DSC_15xx = CPM_DSC + 80,
        [Description("DSC 16xx")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_DSC_16xx = CPM_DSC + 96,
        [Description("DSC 18xx")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_DSC_18xx = CPM_DSC + 128,
        [Description("DSC 5xx")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_DSC_5xx = CPM_DSC + 144,

        CPM_PARADOX = 0x200,
        [Description("Paradox Spectra")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_PARADOX_SPECTRA = CPM_PARADOX + 16,
        [Description("Paradox Magellan")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_PARADOX_MAGELLAN = CPM_PARADOX + 32,
        [Description("Paradox Digiplex EVO")]
        [SmartConnectDeviceTypeDefaultCode("2222")]
        CPM_PARADOX_EVO = CPM_PARADOX + 48,

        CPM_HONEY = 0x300,
        /// <summary>
        /// Offsets within a maker are unevenly spaced, such as 21, 32, 33 and 37, so each value
        /// must be copied exactly.
        /// </summary>
        [Description("Honeywell Vista 15xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V15xx = CPM_HONEY + 21,
        [Description("Honeywell Vista 20xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V20xx = CPM_HONEY + 32,
        [Description("Honeywell Vista 21xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V21xx = CPM_HONEY + 33,
        [Description("Honeywell Vista 25xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V25xx = CPM_HONEY + 37,
        [Description("Honeywell Vista 41xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V41xx = CPM_HONEY + 65,
        [Description("Honeywell Vista 48xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V48xx = CPM_HONEY + 72,
        [Description("Honeywell Vista 50xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V50xx = CPM_HONEY + 80,
        [Description("Honeywell Vista 128xx")]
        [SmartConnectDeviceTypeDefaultCode("4112")]
        CPM_HONEY_V128xx = CPM_HONEY + 128,

        /// <summary>
        /// The further models the transmitter settings offer. They have no maker base of their
        /// own, so they are numbered from 0x400, past the last maker, in the order of that list.
        /// </summary>
        MTTransmitter1 = 0x400,
        MSESTransmitter1,
        MSHSTransmitter1,
        MWHSTransmitter1,
        MKESTransmitter1,
        MKMWSTransmitter1,
        MDUALTransmitter1,
        MSTransmitter2,
        MCTransmitter2,
        MPTransmitter2,
        MSHWSPlusTransmitter,
    }
} // namespace Application.Core.Domain.Device
