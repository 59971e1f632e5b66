// Stand-in for the MvvmCross library: a command whose CanExecute can be re-queried.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
