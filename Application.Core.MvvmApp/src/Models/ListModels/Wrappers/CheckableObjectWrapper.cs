using MvvmCross.ViewModels;

namespace Application.Core.MvvmApp.Models.ListModels.Wrappers
{
    /// <summary>
    /// Puts a check box in front of any object shown in a list.
    /// </summary>
    public class CheckableObjectWrapper : MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        public object Content { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public CheckableObjectWrapper(object content)
        {
            Content = content;
        }
    }
}
