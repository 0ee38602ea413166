/*
 * Adapts an asynchronous delegate to WPF's ICommand so a bound control can start a Task-returning
 * operation. Execute is async void: it returns to its caller at the first incomplete await while
 * the delegate keeps running. CanExecute only consults the optional predicate.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DsjFwInstaller.RelayCommands
{
    public class AsyncRelayCommand : ICommand
    {
        private readonly Func<object, Task> _asyncExecute;
        private readonly Predicate<object> _canExecute;

        public AsyncRelayCommand(Func<object, Task> execute)
            : this(execute, null)
        {
        }

        public AsyncRelayCommand(Func<object, Task> asyncExecute, Predicate<object> canExecute)
        {
            // Fails at construction, so Execute needs no null check later.
            if (asyncExecute == null)
            {
                throw new ArgumentNullException("asyncExecute");
            }

            _asyncExecute = asyncExecute;
            _canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Hooks into CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on its own
        /// requeries; the command never raises this event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        private async Task ExecuteAsync(object parameter)
        {
            await _asyncExecute(parameter);
        }
    }
}
