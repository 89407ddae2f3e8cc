// Small working replacement of Prism's delegate commands (Prism is not served here).
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Wraps delegates as ICommand; unlike Prism, a null canExecute means always enabled instead of
    /// throwing, DelegateCommand&lt;T&gt; takes no canExecute, and CanExecuteChanged fires on the
    /// raising thread.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => this.CanExecuteCore(parameter);

        void ICommand.Execute(object parameter) => this.ExecuteCore(parameter);

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract void ExecuteCore(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public void Execute() => this.execute();

        public bool CanExecute() => this.canExecute?.Invoke() ?? true;

        protected override bool CanExecuteCore(object parameter) => this.CanExecute();

        protected override void ExecuteCore(object parameter) => this.Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute) => this.execute = execute;

        public void Execute(T parameter) => this.execute(parameter);

        protected override bool CanExecuteCore(object parameter) => true;

        protected override void ExecuteCore(object parameter) => this.Execute((T)parameter);
    }
}
