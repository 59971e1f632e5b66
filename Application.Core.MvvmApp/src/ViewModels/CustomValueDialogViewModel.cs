using Application.Core.MvvmApp.Models.ListModels;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Asks for a custom number within the limits of the given entry row. The caller gets the
    /// number, or null when the dialog is cancelled.
    /// </summary>
    public class CustomValueDialogViewModel : BaseDialogViewModel<NumericListItemModel, double?>
    {
        private NumericListItemModel _valueSelector;

        public NumericListItemModel ValueSelector
        {
            get => _valueSelector;
            private set => SetProperty(ref _valueSelector, value);
        }

        public override void Prepare(NumericListItemModel parameter)
        {
            ValueSelector = parameter;
            Title = parameter?.Text;
        }

        /// <summary>
        /// Returns the entered number when it is within the limits.
        /// </summary>
        public async void OkCommand()
        {
            if (ValueSelector == null || !ValueSelector.FieldValidates())
            {
                return;
            }

            await CloseCommand(ValueSelector.Value);
        }

        public async void CancelCommand()
        {
            await CloseCommand(null);
        }
    }
}
