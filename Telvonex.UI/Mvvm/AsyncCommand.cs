using System;
using System.Threading.Tasks;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A command that runs an asynchronous method (the client's name for RelayCommandAsync).
    /// </summary>
    public class AsyncCommand : RelayCommandAsync
    {
        public AsyncCommand(Func<Task> execute)
            : base(execute)
        {
        }

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
