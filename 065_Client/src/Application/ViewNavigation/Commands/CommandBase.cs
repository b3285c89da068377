/*
 * Provides the shared ICommand plumbing for the view navigation commands. It holds the services
 * that derived commands use. It exposes the owner window, host view model and parent folder from
 * CommandOptions, and the current server from the selection service. These values are read on
 * every access rather than captured, so each Execute or CanExecute sees the current state.
 * CanExecute defaults to true and derived classes add their checks.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    using Client.Common.Cache;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView;

    public abstract class CommandBase : ICommand
    {        
        private readonly CommandOptions commandOptions;
        private readonly IServerSelectionService serverSelectionService;

        protected CommandBase(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService)
        {
            // Only the options, selection service and cache service are checked; the remote and
            // view services are stored as given.
            Parameter.RequiresNotNull(commandOptions);
            Parameter.RequiresNotNull(serverSelectionService);
            Parameter.RequiresNotNull(cacheService);

            this.commandOptions = commandOptions;
            this.serverSelectionService = serverSelectionService;
            this.CacheService = cacheService;
            this.LiveViewRemoteService = liveViewRemoteService;
            this.ViewService = viewService;
        }
        
        public event EventHandler CanExecuteChanged
        {
            // Delegating to CommandManager.RequerySuggested lets WPF re-run CanExecute whenever it
            // re-queries commands, so permission and parent changes show up without this class
            // raising the event itself.
            add => CommandManager.RequerySuggested += value;

            remove => CommandManager.RequerySuggested -= value;
        }

        public IViewService ViewService { get; private set; }

        protected ILiveViewRemoteService LiveViewRemoteService { get; }

        protected Window Owner
        {
            get
            {
                return this.commandOptions.Owner;
            }
        }

        protected IViewModelBase HostViewModel
        {
            get
            {
                return this.commandOptions.HostViewModel;
            }
        }

        protected FolderViewFrame Parent
        {
            get
            {
                // Evaluated through the options' accessor on each read, so two reads within one
                // call can return different folders.
                return this.commandOptions.Parent;
            }
        }       

        protected ServerId SelectedServerId
        {
            get
            {
                // ServerId.Empty here means no server is selected, and the derived CanExecute
                // checks reject it.
                return this.serverSelectionService.SelectedServerId;
            }
        }

        protected ICacheService CacheService { get; }

        public abstract void Execute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            // Permissive default; the add and edit/remove bases combine this with their own
            // checks.
            return true;
        }
    }
}
