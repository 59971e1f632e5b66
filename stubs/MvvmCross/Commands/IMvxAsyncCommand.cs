// Stand-in for the MvvmCross library: a command that runs a task.
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    public interface IMvxAsyncCommand<T> : IMvxCommand
    {
        Task ExecuteAsync(T parameter);
    }
}
