/*
 * Describes the supported PX200NB model: its counts, feature flags, hardware rule and the files
 * used by the shared device code.
 */
using Application.Core.Domain.Monitoring.Base;

namespace Application.Core.Domain.Device.Transmitters.PxDevices.Models
{
    public class Px200nb : PxDevice
    {
        public override DeviceType Type => DeviceType.PX200NB;
        /// <summary>
        /// The hardware rule needs the PX family, 9 inputs, 2 outputs, DTMF and a platform-C
        /// module; the last flag alone separates it from PX200N.
        /// </summary>
        public Px200nb()
        { 
            Supported = true;

            Counts = new DeviceCounts
            {
                Zones = 9,
                WiredInputs = 9,
                WiredOutputs = 2,
                Partitions = 2,
                SmsForwards = 5,
                SmsMessagesTotal = 2000,
                SmsCustomMessageLength = 160,
                SmsStatusMessagesTotal = 160,
                SmsNotifications = 5,
                AuthorizedSmsPhoneNumbers = 5,
                ExternalInputs = 2,
                WiredOutputPhoneNumbers = 10
            };

            // TamperInput changes the shared default names: with 9 wired inputs, Id 8 is labelled
            // "TMP" and Id 9 "IN9", and outputs after the first get contact-style labels such as
            // "NC2-NO2-C2" instead of "OUT2".
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    UserCode = true,
                    ExternalPhoneLine = true,
                    TamperInput = true,
                    SleepWhenBatteryVoltageLessThan = true,
                    AC = true,
                    Battery = true,
                    NewWiredOutputPhoneNumbers = true,    
                    AdvancedInstaller = true,
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.PX && hw.Inputs == 9 && hw.Outputs == 2 &&
                    hw.HasDTMF == true && hw.HasPlatformCBasedModule == true,
                    BuiltInModules = new DeviceModule[0]
                },
                Parameters = new DeviceParameters
                {
                    MonitorOutputOffset = 1
                },
                LogoImageName = "PowerT",
                BlankFileName = "blank_px200nb",
                EventsFileName = "Events_LX"
            };
        }
    }
}
