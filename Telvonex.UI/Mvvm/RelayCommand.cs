using System;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A command from a delegate; CanExecute follows the optional predicate and is re-queried
    /// through CommandManager.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        private readonly Predicate<object> canExecute;

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
            : this(_ => execute(), canExecute == null ? (Predicate<object>)null : _ => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Lets a menu hide the item instead of greying it out.
        /// </summary>
        /// <summary>
        /// Raised after any relay command ran (usage telemetry).
        /// </summary>
        public static event EventHandler<CommandExecutedEventArgs> AnyExecuted;

        public bool IsHiddenOnDisabled { get; set; }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
            AnyExecuted?.Invoke(this, new CommandExecutedEventArgs(this.execute.Target, this.execute.Method));
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
