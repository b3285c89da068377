using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A command from an asynchronous delegate. While one run is in progress the command can't
    /// execute again (unless CanExecuteWhileExecuting is set); a fault is logged, not lost.
    /// </summary>
    public class RelayCommandAsync : IAsyncCommand
    {
        private readonly Func<object, Task> execute;

        private readonly Predicate<object> canExecute;

        public RelayCommandAsync(Func<Task> execute)
            : this(execute, null)
        {
        }

        public RelayCommandAsync(Func<Task> execute, Func<bool> canExecute)
            : this(_ => execute(), canExecute == null ? (Predicate<object>)null : _ => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        public RelayCommandAsync(Func<object, Task> execute)
            : this(execute, null)
        {
        }

        public RelayCommandAsync(Func<object, Task> execute, Predicate<object> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        private EventHandler executingChanged;

        /// <summary>
        /// Raised on WPF's requery and when a run starts or ends.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
                this.executingChanged += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
                this.executingChanged -= value;
            }
        }

        public bool IsExecuting { get; private set; }

        /// <summary>
        /// Raised after any async relay command ran (usage telemetry).
        /// </summary>
        public static event EventHandler<CommandExecutedEventArgs> AnyExecuted;

        public bool IsHiddenOnDisabled { get; set; }

        /// <summary>
        /// Lets a run start while another is in progress (a button that turns into Cancel).
        /// </summary>
        public bool CanExecuteWhileExecuting { get; set; }

        public bool CanExecute(object parameter)
        {
            return (!this.IsExecuting || this.CanExecuteWhileExecuting) && (this.canExecute == null || this.canExecute(parameter));
        }

        public async void Execute(object parameter)
        {
            try
            {
                await this.ExecuteAsync(parameter);
            }
            catch (Exception exception)
            {
                Log.Error($"Command failed: {exception}");
            }
        }

        public async Task ExecuteAsync(object parameter)
        {
            this.IsExecuting = true;
            this.executingChanged?.Invoke(this, EventArgs.Empty);

            try
            {
                await this.execute(parameter);
                AnyExecuted?.Invoke(this, new CommandExecutedEventArgs(this.execute.Target, this.execute.Method));
            }
            finally
            {
                this.IsExecuting = false;
                this.executingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
