/*
 * Holds the owner window, the host view model and a parent-folder accessor, which CommandBase
 * reads on behalf of each command.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using System;
    using System.Windows;

    using Telvonex.UI.Mvvm;

    using Client.LiveView.Views.Data;

    public class CommandOptions
    {
        private readonly Func<FolderViewFrame> getParentFunc;

        public CommandOptions(Window owner, IViewModelBase hostViewModel, Func<FolderViewFrame> getParentFunc = null)
        {
            this.getParentFunc = getParentFunc;
            this.Owner = owner;
            this.HostViewModel = hostViewModel;
        }

        public Window Owner { get; private set; }

        public IViewModelBase HostViewModel { get; private set; }
        
        public FolderViewFrame Parent
        {
            get
            {
                // Called on every read rather than cached; with no accessor supplied the parent is
                // null.
                return this.getParentFunc?.Invoke();
            }
        }
    }
}
