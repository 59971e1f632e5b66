namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Dialog that shows only a text for the step in progress.
    /// </summary>
    public class WaitingDialogViewModel : BaseDialogViewModel
    {
        private string _currentStep;

        public string CurrentStep
        {
            get => _currentStep;
            set => SetProperty(ref _currentStep, value);
        }
    }
}
