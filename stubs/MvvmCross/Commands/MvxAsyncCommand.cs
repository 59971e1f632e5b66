// Stand-in for the MvvmCross library: a command that runs a task with a typed parameter.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Unless concurrent executions are allowed, the command cannot execute while a run is in
    /// progress.
    /// </summary>
    public class MvxAsyncCommand<T> : IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
        {
            _execute = execute;
            _canExecute = canExecute;
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return (_allowConcurrentExecutions || _running == 0) && (_canExecute?.Invoke(ToParameter(parameter)) ?? true);
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(ToParameter(parameter));
        }

        public async Task ExecuteAsync(T parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            _running++;
            RaiseCanExecuteChanged();
            try
            {
                await _execute(parameter);
            }
            finally
            {
                _running--;
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A binding may pass the parameter as text (e.g. "True" for a bool).
        /// </summary>
        private static T ToParameter(object parameter)
        {
            return parameter switch
            {
                null => default,
                T typed => typed,
                _ => (T)Convert.ChangeType(parameter, typeof(T))
            };
        }
    }
}
