namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row choosing the whole-number range LowerValue..Value within Min..Max.
    /// </summary>
    public class RangeSliderListItemModel : ListItemModel
    {
        private long _value;
        private long _lowerValue;
        private long _min;
        private long _max;
        private string _sufix;

        public long Value
        {
            get => _value;
            set
            {
                var changed = !Equals(_value, value);
                SetProperty(ref _value, value);

                if (changed)
                {
                    RaiseStateChanged();
                }
            }
        }

        public long LowerValue
        {
            get => _lowerValue;
            set
            {
                var changed = !Equals(_lowerValue, value);
                SetProperty(ref _lowerValue, value);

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
    }
}
