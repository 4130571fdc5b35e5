/*
 * Stand-in for Prism 4's Microsoft.Practices.Prism.Commands.DelegateCommand and DelegateCommand<T>,
 * which NuGet does not serve: only the members that TELLAFEN.PhotoView calls.
 */
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// 执行无参数方法的命令
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : base(parameter => executeMethod())
        {
        }
    }

    /// <summary>
    /// 以CommandParameter为参数执行方法的命令，总是可以执行
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        /// <summary>
        /// 没有可执行条件，所以从不引发
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.executeMethod((T)parameter);
        }
    }
}
