namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row choosing the decimal range LowerValue..Value within Min..Max, shown with
    /// Decimals decimal places.
    /// </summary>
    public class RangeSliderFloatingListItemModel : ListItemModel
    {
        private double _value;
        private double _lowerValue;
        private double _min;
        private double _max;
        private string _sufix;
        private double _tickFrequency = 1;
        private double _smallChange = 1;
        private double _largeChange = 1;
        private int _decimals = 1;

        public double Value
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

        public double LowerValue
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

        public int Decimals
        {
            get => _decimals;
            set => SetProperty(ref _decimals, value);
        }
    }
}
