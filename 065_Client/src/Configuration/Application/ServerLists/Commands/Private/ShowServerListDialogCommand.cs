/*
 * Opens the server lists dialog as a WPF command that is always enabled. Each Execute logs the
 * click, asks the injected factory for a server lists view model, and passes it with the owner to
 * the view service to show in a ServerListsDialog. CanExecuteChanged follows
 * CommandManager.RequerySuggested, as the other server list commands do.
 */
using System;
using System.Windows.Input;

using Telvonex.UI.Mvvm;

using Client.Configuration.Application.ServerLists.Commands;
using Client.Configuration.Application.ServerLists.UI;

using Telvonex.Core.Logging;

namespace Client.Configuration.Application.ServerLists.Commands.Private
{
    internal class ShowServerListDialogCommand : IShowServerListDialogCommand
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Invoked on every Execute rather than once, so each opening gets whatever view model the
        /// factory returns at that moment.
        /// </summary>
        private readonly Func<IServerListsDialogViewModel> serverListDialogProvider;
        private readonly IViewModelBase owner;

        public ShowServerListDialogCommand(
            IViewService viewService,
            Func<IServerListsDialogViewModel> serverListDialogProvider,
            IViewModelBase owner)
        {
            this.viewService = viewService;
            this.serverListDialogProvider = serverListDialogProvider;
            this.owner = owner;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Server Lists clicked");
            viewService.ShowDialog<ServerListsDialog>(owner, serverListDialogProvider.Invoke());
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
