using Application.Core.Resources;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Takes the number of items to remove and returns true when removal is confirmed.
    /// </summary>
    public class RemoveItemsDialogViewModel : BaseDialogViewModel<int, bool>
    {
        private string _confirmationMessage;

        public string ConfirmationMessage
        {
            get => _confirmationMessage;
            set => SetProperty(ref _confirmationMessage, value);
        }

        public override void Prepare(int parameter)
        {
            // A count of 1 gets the singular title and no message. Any other count, including 0,
            // fills {0}. For example, 3 yields the plural message with "3".
            if (parameter == 1)
            {
                Title = Resource.RemovalConfirmationSingle;
                _confirmationMessage = null;
            }
            else
            {
                Title = Resource.RemovalConfirmation;
                _confirmationMessage = Resource.RemoveElementsConfirmation.Replace("{0}", $"{parameter}");
            }
        }

        public async void OpenCommand()
        {
            await CloseCommand(true);
        }
    }
}
