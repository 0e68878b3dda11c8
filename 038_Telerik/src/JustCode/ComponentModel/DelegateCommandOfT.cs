/*
 * Adapts a typed execute delegate and an optional can-execute delegate to the WPF ICommand
 * interface, logging and swallowing any exception either delegate throws. The untyped interface
 * methods cast their parameter to T and forward to the typed ones. Bindings re-query CanExecute
 * only when RaiseCanExecuteChanged fires the event.
 */
using System;
using System.Windows.Input;

using Telerik.JustCode.Common;

namespace Telerik.JustCode.ComponentModel
{
    public class DelegateCommand<T> : ICommand
    {
        protected Action<T> executeMethod;
        protected Func<T, bool> canExecuteMethod;

        protected DelegateCommand()
        {
        }

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            // Only the case where both delegates are null is rejected. A command with just a
            // can-execute delegate does nothing when executed.
            if (executeMethod == null && canExecuteMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute(T parameter)
        {
            if (canExecuteMethod == null)
            {
                return true;
            }
            try
            {
                var result = canExecuteMethod(parameter);
                return result;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // A failing predicate disables the command instead of passing the exception on.
                return false;
            }
        }

        public virtual void Execute(T parameter)
        {
            if (executeMethod == null)
            {
                return;
            }

            try
            {
                executeMethod(parameter);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            // The cast runs outside any try block, so a parameter that is not of type T throws
            // InvalidCastException to the caller instead of being logged.
            return CanExecute((T)parameter);
        }

        public event EventHandler CanExecuteChanged;

        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
