/*
 * Wraps an execute delegate and an optional can-execute predicate as a WPF ICommand.
 * CanExecuteChanged subscriptions are forwarded to CommandManager.RequerySuggested, so WPF
 * re-queries CanExecute when the command manager suggests it.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace WPFControls
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        private EventHandler mCanExecuteEventHandler = null;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // Execute is required, so Execute never calls a null delegate.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public void DetachFromCommandManager()
        {
            if (mCanExecuteEventHandler != null)
                CommandManager.RequerySuggested -= mCanExecuteEventHandler;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always executable.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Only the latest subscriber stays hooked. The previous handler is detached before
                // the new one is stored, and the stored one is what DetachFromCommandManager
                // removes.
                if (mCanExecuteEventHandler != null)
                    CommandManager.RequerySuggested -= mCanExecuteEventHandler;
                mCanExecuteEventHandler = value;
                CommandManager.RequerySuggested += value;
            }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
