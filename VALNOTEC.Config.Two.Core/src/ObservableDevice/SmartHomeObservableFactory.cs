using Application.Core.Domain.SmartDevices;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.ListModels.Wrappers;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Actions.Types;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;
using System;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    /// <summary>
    /// Maps a SmartDevice by its Class to the matching observable, view model, Z-Wave action or
    /// trigger. Classes without a dedicated case fall back to the base types.
    /// </summary>
    public static class SmartHomeObservableFactory
    {
        private static readonly ISmartHomeService _smartHomeService;
        /// <summary>
        /// Runs on first use of the class. ISmartHomeService must already be registered in the
        /// MvvmCross container, or the type initializer throws and every member of this class
        /// becomes unusable.
        /// </summary>
        static SmartHomeObservableFactory()
        {
            _smartHomeService = Mvx.IoCProvider.Resolve<ISmartHomeService>();
        }
        /// <summary>
        /// If the runtime type of smartDevice does not match its Class, the as-cast hands null to
        /// the subtype constructor.
        /// </summary>
        public static SmartDeviceObservable GetObservableDevice(SmartDevice smartDevice)
        {
            SmartDeviceObservable smartDeviceObservable;
            switch (smartDevice.Class)
            {
                case SmartDeviceClass.DoorWindow:
                    {
                        smartDeviceObservable = new SmartDeviceDoorWindowObservable(smartDevice as SmartDeviceDoorWindow);
                        break;
                    }
                case SmartDeviceClass.Thermostat:
                    {
                        smartDeviceObservable = new SmartDeviceThermostatObservable(smartDevice as SmartDeviceThermostat);
                        break;
                    }
                case SmartDeviceClass.Wallplug:
                    {
                        smartDeviceObservable = new SmartDeviceWallplugObservable(smartDevice as SmartDeviceWallplug);
                        break;
                    }
                case SmartDeviceClass.Dimmer:
                    {
                        smartDeviceObservable = new SmartDeviceDimmerObservable(smartDevice as SmartDeviceDimmer);
                        break;
                    }
                case SmartDeviceClass.Pir:
                    {
                        smartDeviceObservable = new SmartDevicePIRObservable(smartDevice as SmartDevicePIR);
                        break;
                    }
                default:
                    {
                        smartDeviceObservable = new SmartDeviceObservable(smartDevice);
                        break;
                    }


            }
            return smartDeviceObservable;
        }
        /// <summary>
        /// View models are built through the IoC container so their dependencies are injected.
        /// Initialize must follow construction before the view model is used.
        /// </summary>
        public static SmartDeviceViewModel GetViewModelFromObservableDevice(SmartDeviceObservable smartDevice)
        {
            SmartDeviceViewModel smartDeviceViewModel;
            switch (smartDevice.Class)
            {
                case SmartDeviceClass.DoorWindow:
                    {
                        smartDeviceViewModel = Mvx.IoCProvider.IoCConstruct<SmartDeviceDoorWindowViewModel>();
                        break;
                    }
                case SmartDeviceClass.Thermostat:
                    {
                        smartDeviceViewModel = Mvx.IoCProvider.IoCConstruct<SmartDeviceThermostatViewModel>();
                        break;
                    }
                case SmartDeviceClass.Wallplug:
                    {
                        smartDeviceViewModel = Mvx.IoCProvider.IoCConstruct<SmartDeviceWallplugViewModel>();
                        break;
                    }
                case SmartDeviceClass.Dimmer:
                    {
                        smartDeviceViewModel = Mvx.IoCProvider.IoCConstruct<SmartDeviceDimmerViewModel>();
                        break;
                    }
                case SmartDeviceClass.Pir:
                    {
                        smartDeviceViewModel = Mvx.IoCProvider.IoCConstruct<SmartDevicePIRViewModel>();
                        break;
                    }
                default:
                    {
                        smartDeviceViewModel = Mvx.IoCProvider.IoCConstruct<SmartDeviceViewModel>();
                        break;
                    }


            }
            smartDeviceViewModel.Initialize(smartDevice);
            return smartDeviceViewModel;
        }
        /// <summary>
        /// Builds a Z-Wave action from the device's current state. Door/window, water leakage,
        /// smartfob output and any other class throw NotSupportedException.
        /// </summary>
        public static SmartHomeActionObservable GetActionObservable(SmartDeviceObservable smartDevice)
        {
            int? level;
            JallanorActionZWave action;
            // Node is narrowed to a byte for the action.
            var node = (byte)smartDevice.Node;
            switch (smartDevice.Class)
            {
                case SmartDeviceClass.Thermostat:
                    {
                        var targetTemperature = smartDevice as SmartDeviceThermostatObservable;
                        // The thermostat action takes tenths of a degree. 21.5 becomes 215. The
                        // int cast drops any fraction left after rounding, so 21.56 gives 215.6
                        // and then 215.
                        level = (int)Math.Round(targetTemperature.TemperatureSet * 10.0, 1);
                        action = new ZWaveActionThermostat()
                        {
                            Node = node,
                            Temperature = level
                        };
                        break;
                    }
                case SmartDeviceClass.Wallplug:
                case SmartDeviceClass.Pir:
                    {
                        // Wallplug and PIR are read through ISmartDeviceBasic. Any nonzero
                        // BasicState means on.
                        level = (smartDevice as ISmartDeviceBasic).BasicState;
                        action = new ZWaveActionSwitch()
                        {
                            Node = node,
                            TurnOn = level != 0
                        };
                        break;
                    }
                case SmartDeviceClass.Dimmer:
                    {
                        var targetTemperature = smartDevice as SmartDeviceDimmerObservable;
                        // The dimmer level is sent as a percent, and a level of 0 also turns the
                        // output off.
                        level = targetTemperature.DimmerLevel;
                        action = new ZWaveActionMultiswitch()
                        {
                            Node = node,
                            LevelPercent = level,
                            TurnOn = level != 0
                        };
                        break;
                    }
                case SmartDeviceClass.DoorWindow:
                case SmartDeviceClass.WaterLeakageSensor:
                case SmartDeviceClass.SmartfobOutput:
                default:
                    {
                        throw new NotSupportedException();
                    }
            }
            var actionObservable = new SmartHomeActionObservable
            {
                Name = _smartHomeService.GetActionText(action),
                Action = action,
                SmartDevice = smartDevice
            };
            return actionObservable;
        }
        /// <summary>
        /// Returns null for any event name not handled below, so callers must skip null results.
        /// Detail text is built lazily and reads the event's values each time it is shown.
        /// </summary>
        public static SmartHomeTriggerObservable GetTriggerObservable(ZwEvent zwEvent, SmartDeviceObservable device, ListItemModel wrapperModel)
        {
            Func<string> getDetailText = null;
            switch (zwEvent.Name)
            {
                case "BATTERY_LEVEL":
                    {
                        var batteryLevelEvent = zwEvent as BatteryLevelEvent;
                        // Placeholders are swapped with Replace rather than string.Format, so
                        // other braces in the resource text do not cause a format error.
                        getDetailText = delegate
                        {
                            return Resource.SmartTriggerBatteryLevelEventTemplate.Replace("{0}", batteryLevelEvent.LowerValue.ToString()).Replace("{1}", batteryLevelEvent.UpperValue.ToString());
                        };
                        break;
                    }
                case "THERMOSTAT_MODE":
                    {
                        var thermostatModeEvent = zwEvent as ThermostatModeEvent;
                        getDetailText = delegate
                        {
                            return $"{Resource.Mode} - {(ThermostatModeEvent.Mode)thermostatModeEvent.Value}";
                        };
                        break;
                    }
                case "TEMPERATURE":
                    {
                        var temperatureEvent = zwEvent as TemperatureEvent;
                        getDetailText = delegate
                        {
                            // Temperature bounds are stored in tenths: 215 is shown as 21.5.
                            return Resource.SmartTriggerTemperatureLevelEventTemplate.Replace("{0}", StaticConverters.AsFloatingPoint(temperatureEvent.LowerValue * 0.1)).Replace("{1}", StaticConverters.AsFloatingPoint(temperatureEvent.UpperValue * 0.1));
                        };
                        break;
                    }
                case "SWITCH":
                    {
                        var switchEvent = zwEvent as SwitchEvent;
                        getDetailText = delegate
                        {
                            return switchEvent.Value == 0 ? Resource.Off2 : Resource.On3;
                        };
                        break;
                    }
                case "SETPOINT":
                    {
                        var setpointEvent = zwEvent as SetpointEvent;
                        getDetailText = delegate
                        {
                            return Resource.SmartTriggerSetpointEventTemplate.Replace("{0}", StaticConverters.AsFloatingPoint(setpointEvent.LowerValue * 0.1)).Replace("{1}", StaticConverters.AsFloatingPoint(setpointEvent.UpperValue * 0.1));
                        };
                        break;
                    }
                case "POWER_LEVEL":
                    {
                        var powerEvent = zwEvent as PowerLevelEvent;
                        getDetailText = delegate
                        {
                            // Power bounds are in tenths and the int cast truncates, so 1239 is
                            // shown as 123.
                            return Resource.SmartTriggerPowerLevelEventTemplate.Replace("{0}", ((int)(powerEvent.LowerValue * 0.1)).ToString()).Replace("{1}", ((int)(powerEvent.UpperValue * 0.1)).ToString());
                        };
                        break;
                    }
                case "MULTISWITCH":
                    {
                        var multiswitchEvent = zwEvent as MultiswitchEvent;
                        // In switch mode the trigger is plain on/off. Otherwise it is a level
                        // range.
                        if (multiswitchEvent.SwitchMode)
                        {
                            getDetailText = delegate
                            {
                                return multiswitchEvent.Value == 0 ? Resource.Off2 : Resource.On3;
                            };
                        }
                        else
                        {
                            getDetailText = delegate
                            {
                                return Resource.SmartTriggerMultiswitchEventTemplate.Replace("{0}", multiswitchEvent.LowerValue.ToString()).Replace("{1}", multiswitchEvent.UpperValue.ToString());
                            };
                        }
                        break;
                    }
                default:
                    {
                        return null;
                    }
            }
            return new SmartHomeTriggerObservable
            {
                ZwEvent = zwEvent,
                TextFunc = () =>
                {
                    // Read on each call, so a device rename shows up without rebuilding the
                    // trigger.
                    return device.DisplayNameFull;
                },
                DetailTextFunc = getDetailText,
                ListItemModel = new CheckableListItemWrapper(wrapperModel)
                {
                    ChangeStateAction = () =>
                    {
                        // Reads the wrapped model's action when invoked, so a later reassignment
                        // of that action is still followed.
                        wrapperModel.ChangeStateAction?.Invoke();
                    }
                },
                ConnectedDevice = device
            };
        }
    }
}
