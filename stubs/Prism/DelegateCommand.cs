// Stands in for Prism's Prism.Commands.DelegateCommand<T> (Prism.Core), which no registry serves here.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Never raised: this stub lacks Prism's RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecuteMethod == null || canExecuteMethod((T)parameter);

        public void Execute(object parameter) => executeMethod((T)parameter);
    }
}
