/*
 * Adapts a delegate to WPF's ICommand so a binding can run view-model code. Execute forwards the
 * parameter to the stored action, and CanExecute asks the optional predicate. CanExecuteChanged is
 * tied to CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever the command
 * manager suggests it.
 */
using System;
using System.Windows.Input;

namespace Telerik.JustCode.CodeSytleSettingsUI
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
        readonly Action<object> execute;
        readonly Predicate<object> canExecute;

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<object> execute) : this(execute, null) { }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // The action is required; only the predicate may be null.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }
        
        public bool CanExecute(object parameter)
        {
            return canExecute == null ? true : canExecute(parameter);
        }
        
        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the global CommandManager event rather than stored here, so
            // this class never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
