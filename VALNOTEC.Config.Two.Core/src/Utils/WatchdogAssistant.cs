using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Params.ParamTypes.CustomParams;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.Utils
{
    public static class WatchdogAssistant
    {
        /// <summary>
        /// Copies the panel's watchdog settings into the three controls.
        /// </summary>
        public static void SetWatchdogControls<TTimeoutParam, TOptionsParam>
        (
            CheckableListItemModel watchdogActiveControl,
            ComboBoxTimeItemModel watchdogTimeoutControl,
            CheckableListItemModel watchdogResetDeviceControl,
            WatchdogSettingsParam<TTimeoutParam, TOptionsParam> watchdogSettings
        )
        where TTimeoutParam : DwordParam
        where TOptionsParam : WatchdogOptionsParam
        {
            // The change action is detached while loading, so it does not fire for a value that
            // came from the panel.
            var tempTimeoutAction = watchdogTimeoutControl.ChangeStateAction;
            watchdogTimeoutControl.ChangeStateAction = null;

            uint timeoutValue = watchdogSettings.Timeout.Value;
            // A timeout of 0 means the watchdog is off. The control still shows the default
            // timeout, so re-enabling it offers a usable value.
            watchdogActiveControl.Checked = (timeoutValue != 0); // if value != 0, it's active
            if (timeoutValue == 0)
                timeoutValue = watchdogSettings.DefaultTimeout;

            watchdogTimeoutControl.LoadValueFrom(timeoutValue.TenMilisecondsToMinutes(), true);
            watchdogResetDeviceControl.Checked = watchdogSettings.Options.IsDeviceReset;

            watchdogTimeoutControl.ChangeStateAction = tempTimeoutAction; // 再设置其值改变动作，这样，就不会冤枉地触发其值改变动作了；
        }

        /// <summary>
        /// The inverse of SetWatchdogControls: builds new settings from the controls.
        /// </summary>
        public static WatchdogSettingsParam<TTimeoutParam, TOptionsParam> GetWatchdogParams<TWatchdogSettingsParam, TTimeoutParam, TOptionsParam>
        (
            WatchdogType watchdogType,
            CheckableListItemModel watchdogActiveControl,
            ComboBoxTimeItemModel watchdogTimeoutControl,
            CheckableListItemModel watchdogResetDeviceControl
        )
        where TWatchdogSettingsParam : WatchdogSettingsParam<TTimeoutParam, TOptionsParam>
        where TTimeoutParam : DwordParam
        where TOptionsParam : WatchdogOptionsParam
        {
            // TWatchdogSettingsParam needs a public constructor taking a WatchdogType. Without
            // one, Activator throws at run time.
            var watchdog = (TWatchdogSettingsParam)System.Activator.CreateInstance(typeof(TWatchdogSettingsParam), watchdogType);

            double userTimeout = watchdogTimeoutControl.SelectedValueInCustomValueType.Value;
            // When the box is unchecked, 0 is written and the chosen timeout is discarded. This
            // matches the rule that 0 means inactive.
            uint timeoutValue = watchdogActiveControl.Checked ? (uint)userTimeout.MinutesToTenMiliseconds() : 0u;
            watchdog.Timeout.Value = timeoutValue;

            // Submodule reset and device reset are set as opposites, so exactly one of them is on.
            watchdog.Options.IsSubmoduleReset = !watchdogResetDeviceControl.CheckedObservable;
            watchdog.Options.IsDeviceReset = watchdogResetDeviceControl.CheckedObservable;

            return watchdog;
        }

        /// <summary>
        /// Same as GetWatchdogParams, but the constructor must take a WatchdogType and a
        /// WatchdogOptionsParam.
        /// </summary>
        public static WatchdogSettingsParam<TTimeoutParam, TOptionsParam> SetWatchdogParams<TWatchdogSettingsParam, TTimeoutParam, TOptionsParam>
        (
            WatchdogType watchdogType,
            WatchdogOptionsParam watchdogOptions,
            CheckableListItemModel watchdogActiveControl,
            ComboBoxTimeItemModel watchdogTimeoutControl,
            CheckableListItemModel watchdogResetDeviceControl
        )
        where TWatchdogSettingsParam : WatchdogSettingsParam<TTimeoutParam, TOptionsParam>
        where TTimeoutParam : DwordParam
        where TOptionsParam : WatchdogOptionsParam
        {
            var watchdog = (TWatchdogSettingsParam)System.Activator.CreateInstance(typeof(TWatchdogSettingsParam), watchdogType, watchdogOptions);

            double userTimeout = watchdogTimeoutControl.SelectedValueInCustomValueType.Value;
            uint timeoutValue = watchdogActiveControl.Checked ? (uint)userTimeout.MinutesToTenMiliseconds() : 0u;
            watchdog.Timeout.Value = timeoutValue;

            watchdog.Options.IsSubmoduleReset = !watchdogResetDeviceControl.CheckedObservable;
            watchdog.Options.IsDeviceReset = watchdogResetDeviceControl.CheckedObservable;

            return watchdog;
        }
    }
}
