/*
 * Shows the upgrade progress window and brings it to the front. The view model comes from the
 * injected factory on the first execution only. It is then kept in a field, so every later
 * execution works with the same view model.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using ServiceControl.UI.UpgradeProgress;
using System;
using System.Windows.Input;

namespace ServiceControl.UI.Commands
{
    [SingleInstance]
    public class OpenUpgradeProgressWindowCommand : ICommand
    {
        private readonly Func<IUpgradeProgressWindowViewModel> upgradeProgressWindowViewModelProvider;
        private readonly IViewService viewService;

        private IUpgradeProgressWindowViewModel upgradeProgressWindowViewModel;

        public OpenUpgradeProgressWindowCommand(Func<IUpgradeProgressWindowViewModel> upgradeProgressWindowViewModelProvider, IViewService viewService)
        {
            this.upgradeProgressWindowViewModelProvider = upgradeProgressWindowViewModelProvider;
            this.viewService = viewService;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            // Created once and reused, so repeated clicks address one view model instead of
            // opening another window.
            if (upgradeProgressWindowViewModel == null)
            {
                this.upgradeProgressWindowViewModel = this.upgradeProgressWindowViewModelProvider.Invoke();
            }

            // Show is called only when the view model reports it is not loaded; otherwise the
            // window is just activated.
            if (upgradeProgressWindowViewModel.IsLoaded == false)
            {
                this.viewService.Show<UpgradeProgressWindow>(upgradeProgressWindowViewModel);
            }

            // Runs on every execution, including right after Show.
            this.viewService.Activate(upgradeProgressWindowViewModel);
        }
    }
}
