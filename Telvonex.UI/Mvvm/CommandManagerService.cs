using System.Windows.Input;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.UI.Mvvm
{
    public class CommandManagerService : ICommandManagerService
    {
        private readonly IDispatcherService dispatcherService;

        public CommandManagerService(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Queued on the UI thread, where CommandManager raises RequerySuggested.
        /// </summary>
        public void InvalidateRequerySuggested()
        {
            this.dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        }
    }
}
