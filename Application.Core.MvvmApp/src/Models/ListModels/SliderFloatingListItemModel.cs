/*
 * Holds a decimal slider's value, limits and step sizes. Only the Value setter runs the change
 * actions, and only when the value actually differs. Value is stored as given, and nothing here
 * keeps it within Min..Max. RangeSliderFloatingListItemModel adds a LowerValue that follows the
 * same rule.
 */
namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row for decimal values in Min..Max, moving in steps of TickFrequency.
    /// </summary>
    public class SliderFloatingListItemModel : ListItemModel
    {
        private double _value;
        private double _min;
        private double _max;
        private string _sufix;
        /// <summary>
        /// The tick and step sizes start at 1. Min and Max start at 0 until the caller sets them.
        /// </summary>
        private double _tickFrequency = 1;
        private double _smallChange = 1;
        private double _largeChange = 1;

        public double Value
        {
            get => _value;
            set
            {
                // The comparison has to come before SetProperty, because afterwards _value already
                // holds the new value. For example, setting 2.5 twice in a row runs the actions
                // once.
                var changed = !Equals(_value, value);
                SetProperty(ref _value, value);

                if (changed)
                {
                    RaiseStateChanged();
                }
            }
        }

        public double Min
        {
            get => _min;
            set => SetProperty(ref _min, value);
        }

        public double Max
        {
            get => _max;
            set => SetProperty(ref _max, value);
        }

        public string Sufix
        {
            get => _sufix;
            set => SetProperty(ref _sufix, value);
        }

        public double TickFrequency
        {
            get => _tickFrequency;
            set => SetProperty(ref _tickFrequency, value);
        }

        public double SmallChange
        {
            get => _smallChange;
            set => SetProperty(ref _smallChange, value);
        }

        public double LargeChange
        {
            get => _largeChange;
            set => SetProperty(ref _largeChange, value);
        }
    }
}
