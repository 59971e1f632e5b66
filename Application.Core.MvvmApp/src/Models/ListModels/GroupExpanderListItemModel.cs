using System;
using System.Windows.Input;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A group that the user expands to show its rows. ExtraInfoRight is a short note shown at the
    /// right of the header, for example that a row inside has a selection.
    /// </summary>
    public class GroupExpanderListItemModel : GroupListItemModel, IExpandingModel
    {
        private bool _isExpanded;
        private string _extraInfoRight;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                SetProperty(ref _isExpanded, value);
                Actions?.OnAction?.Invoke();
            }
        }

        public string ExtraInfoRight
        {
            get => _extraInfoRight;
            set => SetProperty(ref _extraInfoRight, value);
        }

        public ListItemModelNavigationActions Actions { get; set; }

        public ICommand ExpandCommand { get; }

        public GroupExpanderListItemModel()
        {
            ExpandCommand = new ToggleCommand(() => IsExpanded = !IsExpanded);
        }

        private class ToggleCommand : ICommand
        {
            private readonly Action _toggle;

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public ToggleCommand(Action toggle)
            {
                _toggle = toggle;
            }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => _toggle();
        }
    }
}
