namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row choosing the decimal range LowerValue..Value within Min..Max, shown with
    /// Decimals decimal places.
    /// </summary>
    public class RangeSliderFloatingListItemModel : SliderFloatingListItemModel
    {
        private double _lowerValue;
        private int _decimals = 1;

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

        public int Decimals
        {
            get => _decimals;
            set => SetProperty(ref _decimals, value);
        }
    }
}
