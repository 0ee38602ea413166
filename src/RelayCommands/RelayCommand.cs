/*
 * Wraps a synchronous delegate and an optional predicate as a WPF ICommand. Execute runs the
 * delegate directly on the caller's thread, and enablement is re-queried through CommandManager
 * rather than raised by the command.
 */
using System;
using System.Windows.Input;

namespace DsjFwInstaller.RelayCommands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// With no predicate the command is always enabled; the view model passes param =&gt; true,
        /// which has the same effect.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
