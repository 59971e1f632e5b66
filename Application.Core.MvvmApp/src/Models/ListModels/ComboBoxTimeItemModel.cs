using System;
using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using NLog;
using Application.Core.Models;
using Application.Core.MvvmApp.ViewModels;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A drop-down row choosing a time, either one of the preset TimeElement items or a custom
    /// TimeValue. Values are read and written in CustomValueType units. Choosing
    /// TimeElement.Custom in the view asks for the value through the custom value dialog.
    /// </summary>
    public class ComboBoxTimeItemModel : ComboBoxListItemModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private TimeValue _customValue;

        public TimeValue.TimeType CustomValueType { get; set; }

        /// <summary>
        /// Entry row of the custom value dialog, with its limits and unit.
        /// </summary>
        public NumericListItemModel CustomValueSelector { get; set; }

        /// <summary>
        /// The custom time the row offers besides the presets.
        /// </summary>
        public TimeValue CustomValue
        {
            get => _customValue;
            set => SetProperty(ref _customValue, value);
        }

        /// <summary>
        /// The selected time in CustomValueType units; null while nothing is selected.
        /// </summary>
        public TimeValue SelectedValueInCustomValueType => ToCustomValueType(SelectedItem);

        /// <summary>
        /// The time of the item the view has selected, in CustomValueType units; null while
        /// nothing is selected.
        /// </summary>
        public TimeValue SelectedValueObservable => ToCustomValueType(SelectedItemObservable);

        public TimeValue SelectedValueObservableInCustomValueType => ToCustomValueType(SelectedItemObservable);

        public ComboBoxTimeItemModel()
        {
        }

        /// <summary>
        /// Takes the number of digits the custom value may have.
        /// </summary>
        public ComboBoxTimeItemModel(int customValueDigits)
        {
            CustomValueSelector = new NumericListItemModel
            {
                Min = 0,
                Max = (long)Math.Pow(10, customValueDigits) - 1
            };
        }

        /// <summary>
        /// Selects the element of this list whose time equals value, given in CustomValueType
        /// units. Without such an element, defaultIfNotContains selects the first item; otherwise
        /// the value becomes the custom value and is selected. Every element of the list is
        /// compared, with or without forceCustomAllElements (such as the override entries).
        /// </summary>
        public void LoadValueFrom(double value, bool defaultIfNotContains = false, bool log = true, bool forceCustomAllElements = false)
        {
            var element = ComboBoxItems.FirstOrDefault(e => e is TimeElement && ToCustomValueType(e) is TimeValue time && Math.Abs(time.Value - value) < 0.5);
            if (element != null)
            {
                SelectedItem = element;
                return;
            }

            if (log)
            {
                Logger.Info($"{Text}: {value} ({CustomValueType}) is not a preset");
            }

            if (defaultIfNotContains && ComboBoxItems.Count > 0)
            {
                SelectedItem = ComboBoxItems[0];
                return;
            }

            SetSelectedValueTo(new TimeValue(CustomValueType, value));
        }

        /// <summary>
        /// Loads a value given in another unit.
        /// </summary>
        public void LoadValueFrom(TimeValue.TimeType timeType, double value, bool defaultIfNotContains = false)
        {
            LoadValueFrom(new TimeValue(timeType, value).AsTimeType(CustomValueType).Value, defaultIfNotContains);
        }

        /// <summary>
        /// Selects the custom time, adding it to the items when it is not there yet.
        /// </summary>
        public void SetSelectedValueTo(TimeValue timeValue)
        {
            var items = ComboBoxItems.ToList();

            if (CustomValue != null && !Equals(CustomValue, timeValue))
            {
                items.Remove(CustomValue);
            }

            CustomValue = timeValue;

            if (!items.Contains(timeValue))
            {
                var customIndex = items.IndexOf(TimeElement.Custom);
                items.Insert(customIndex < 0 ? items.Count : customIndex, timeValue);
            }

            ComboBoxItems = items;
            SelectedItem = timeValue;
        }

        protected override async void OnSelectedByUser(object item)
        {
            if (!(item is TimeElement element) || element != TimeElement.Custom)
            {
                base.OnSelectedByUser(item);
                return;
            }

            var selector = CustomValueSelector ?? new NumericListItemModel { Min = 0, Max = long.MaxValue };
            selector.Text = Text;
            selector.Value = SelectedValueInCustomValueTypeOf(LastSelectedItem);

            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            var result = await navigationService.Navigate<NumericListItemModel, double?>(
                Mvx.IoCProvider.IoCConstruct<CustomValueDialogViewModel>(), selector);

            if (result.HasValue)
            {
                SetSelectedValueTo(new TimeValue(CustomValueType, result.Value));
            }
            else
            {
                SetSelectedItem(LastSelectedItem);
            }
        }

        private double SelectedValueInCustomValueTypeOf(object item)
        {
            return ToCustomValueType(item)?.Value ?? 0;
        }

        private TimeValue ToCustomValueType(object item)
        {
            switch (item)
            {
                case TimeValue timeValue:
                    return timeValue.AsTimeType(CustomValueType);
                case TimeElement timeElement when timeElement != TimeElement.Custom:
                    return TimeValue.FromTimeElement(timeElement, CustomValueType);
                default:
                    return null;
            }
        }
    }
}
