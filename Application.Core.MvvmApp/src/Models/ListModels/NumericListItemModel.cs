/*
 * Value and ObservableValue share one backing field. Code sets Value, which notifies both names
 * but runs no change actions. The view sets ObservableValue, which notifies both names and runs
 * the change actions.
 */
namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A number entry row limited to Min..Max, with the unit in Sufix.
    /// </summary>
    public class NumericListItemModel : ListItemModel
    {
        private double _value;
        private long _min;
        private long _max;
        private string _sufix;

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

        public double Value
        {
            get => _value;
            set
            {
                SetProperty(ref _value, value);
                RaisePropertyChanged(nameof(ObservableValue));
            }
        }

        /// <summary>
        /// Bound by the view; also runs the change actions.
        /// </summary>
        public double ObservableValue
        {
            get => _value;
            set
            {
                SetProperty(ref _value, value);
                RaisePropertyChanged(nameof(Value));
                // Runs even when the new value equals the old one, because the result of
                // SetProperty is ignored.
                RaiseStateChanged();
            }
        }

        /// <summary>
        /// Both limits are inclusive. With Min 1 and Max 10, 10.0 validates and 10.5 does not.
        /// While Min and Max are both 0, only 0 validates.
        /// </summary>
        public override bool Validates => _value >= Min && _value <= Max;
    }
}
