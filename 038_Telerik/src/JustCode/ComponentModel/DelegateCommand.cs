/*
 * Adapts parameterless delegates to the object-parameter base command by assigning its inherited
 * fields; the command parameter is ignored.
 */
namespace Telerik.JustCode.ComponentModel
{
    using System;    

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = o => executeMethod();
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : this(executeMethod)
        {
            this.canExecuteMethod = o => canExecuteMethod();
        }
    }
}
