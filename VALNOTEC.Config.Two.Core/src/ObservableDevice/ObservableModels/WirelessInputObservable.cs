/*
 * Extends the wired input model with the radio device bound to the zone and with device-specific
 * options. It also adds a factory that picks the observable class from the bound device's runtime
 * type. Both constructors reuse the base constructors, so the data context and collections come
 * from the wired input model before the wireless fields are set. Clone sends the object to
 * InputFactory.GetWirelessInput rather than to the wired-input builder.
 */
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.Keypads.Models;
using Application.Core.Domain.WirelessDevices.MotionDetectors.Models;
using Application.Core.Factories;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.Keypads;
using Application.Core.Domain.Inputs;
using Application.Core.Models;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class WirelessInputObservable : CpxWiredInputObservable, IWirelessInput
    {
        private WirelessDevice _wirelessDevice;
        private bool _signalAlarmWithLED;
        private bool _veryFrequentAlarms;
        private int _externalWiredDetector;

        /// <summary>
        /// Подключённое устройство
        /// </summary>
        public WirelessDevice WirelessDevice
        {
            get => _wirelessDevice;
            set => SetProperty(ref _wirelessDevice, value);
        }

        /// <summary>
        /// Hides the base DisplayName with new, so code holding the object as
        /// CpxWiredInputObservable, including the base DisplayNameWithNumber, still gets the base
        /// text. This version already starts with the number: without named lines, Id 0 with Name
        /// "Hall" gives "1. Hall". A blank name uses the device's ToString.
        /// </summary>
        public new string DisplayName
        {
            get
            {
                string displayName =
                    !string.IsNullOrEmpty(Name?.Trim())
                    ? Name
                    : _wirelessDevice?.ToString();

                if (!SupportNamedLines)
                {
                    return string.Format("{0}. {1}", Id + 1, displayName);
                }
                return string.Format("{0}. {1}", (NamedLine)(Id + 1), displayName);
            }
        }

        /// <summary>
        /// Сигналить на извещателе ИО 435-2-02
        /// </summary>
        /// <remarks>
        /// Г{П НР 26-07-012.06.03.18 - 008 - 2 - 1}
        /// </remarks>
        public bool SignalAlarmWithLED
        {
            get => _signalAlarmWithLED;
            set => SetProperty(ref _signalAlarmWithLED, value);
        }

        /// <summary>
        /// Очень частые тревоги на извещателе ИО 435-2-02
        /// </summary>
        /// <remarks>
        /// Г{П НР 26-07-012.06.03.18 - 008 - 2 - 3}
        /// </remarks>
        public bool VeryFrequentAlarms
        {
            get => _veryFrequentAlarms;
            set => SetProperty(ref _veryFrequentAlarms, value);
        }

        /// <summary>
        /// Присоединение внешнего датчика ИО 447-1-03
        /// </summary>
        public int ExternalWiredDetector
        {
            get => _externalWiredDetector; 
            set => SetProperty(ref _externalWiredDetector, value);
        }

        /// <summary>
        /// Отдаёт иконку подключённого по радио устройства или иконку неподключённого устройства
        /// </summary>
        public override string IconResourceName => WirelessDevice != null ? WirelessDevice.IconResourceName : "NoneIcon";

        /// <summary>
        /// Пирокам?
        /// </summary>
        public bool IsPircamDetector => _wirelessDevice.Type == WirelessDeviceType.Pir30i;

        /// <summary>
        /// Старый Ике?
        /// </summary>
        public bool IsOldTypeDetector => WirelessDevice.RadioType == RadioType.Old;

        /// <summary>
        /// The base parameterless constructor runs first, so the context and empty collections
        /// exist before the wireless fields are set.
        /// </summary>
        public WirelessInputObservable()
        {
            // With no device, IconResourceName returns "NoneIcon".
            WirelessDevice = null; //Г{П НР 26-07-012.06.03.100 }
            // -1 is the starting value of ExternalWiredDetector for an object built with no source
            // input.
            ExternalWiredDetector = -1;
        }

        /// <summary>
        /// base(input) chains to the base's own parameterless constructor, not to this class's, so
        /// the null-device and -1 defaults are not applied here. All four wireless fields are taken
        /// from the source instead.
        /// </summary>
        public WirelessInputObservable(WirelessInput input):base(input)
        {
            WirelessDevice = input.WirelessDevice;
            SignalAlarmWithLED = input.SignalAlarmWithLED;
            VeryFrequentAlarms = input.VeryFrequentAlarms;
            ExternalWiredDetector = input.ExternalWiredDetector;
        }

        /// <summary>
        /// Returns the hiding DisplayName, which already carries the number, in place of the base
        /// DisplayNameWithNumber.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
        
        public override object Clone()
        {
            return InputFactory.GetWirelessInput(this);
        }
    }

    /// <summary>
    /// Снимает раздражающую необходимость писать фабричные конструкторы методов
    /// </summary>
    public static class WirelessInputObservableFactory
    {
        /// <summary>
        /// Type patterns never match null, so an input with no device gets the plain wireless
        /// model. The first matching case wins, so a device that fits both patterns becomes a
        /// Pir30Observable.
        /// </summary>
        public static WirelessInputObservable GetWirelessInputObservable(WirelessInput input)
        {
            switch (input.WirelessDevice)
            {
                case Pir30MotionDetector _:
                    return new Pir30Observable(input);
                case Pircam30MotionDetector _:
                    return new Pircam30Observable(input);
                default:
                    return new WirelessInputObservable(input);
            }
        }

        /// <summary>
        /// Applies the same selection to keypads: the KP3W or KP4W model by device type, and the
        /// plain keypad model for any other device or for none.
        /// </summary>
        public static WirelessKeypadObservable GetWirelessKeypadObservable(WirelessInput input)
        {
            switch (input.WirelessDevice)
            {
                case Kp3wKeypad _:
                    return new KP3WObservable(input);
                case Kp4wKeypad _:
                    return new KP4WObservable(input);
                default:
                    return new WirelessKeypadObservable(input);
            }
        }
    }
}
