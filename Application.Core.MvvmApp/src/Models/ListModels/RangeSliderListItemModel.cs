namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A slider row choosing the whole-number range LowerValue..Value within Min..Max.
    /// </summary>
    public class RangeSliderListItemModel : SliderListItemModel
    {
        private long _lowerValue;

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
    }
}
