/*
 * Holds a whole-number slider's value, limits and step sizes. The Value setter runs the change
 * actions only when the value differs, and RangeSliderListItemModel's LowerValue works the same
 * way. Nothing here clamps Value to Min..Max.
 */
namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row for whole numbers in Min..Max, with the unit in Sufix. Moving the slider
    /// runs the change actions.
    /// </summary>
    public class SliderListItemModel : ListItemModel
    {
        private long _value;
        private long _min;
        private long _max;
        private string _sufix;
        /// <summary>
        /// Steps start at 1. Min and Max start at 0 until they are set.
        /// </summary>
        private long _smallChange = 1;
        private long _largeChange = 1;

        public long Value
        {
            get => _value;
            set
            {
                // Compared before SetProperty overwrites _value. Moving from 3 to 4 runs the
                // actions once, and setting 4 again runs nothing.
                var changed = !Equals(_value, value);
                SetProperty(ref _value, value);

                if (changed)
                {
                    RaiseStateChanged();
                }
            }
        }

        public long Min
        {
            get => _min;
            set => SetProperty(ref _min, value);
        }

        public long Max
        {
            get => _max;
            set => SetProperty(ref _max, value);
        }

        public string Sufix
        {
            get => _sufix;
            set => SetProperty(ref _sufix, value);
        }

        public long SmallChange
        {
            get => _smallChange;
            set => SetProperty(ref _smallChange, value);
        }

        public long LargeChange
        {
            get => _largeChange;
            set => SetProperty(ref _largeChange, value);
        }
    }
}
