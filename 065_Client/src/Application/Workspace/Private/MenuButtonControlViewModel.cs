/*
 * Provides two parameterless commands that open and close the application menu by setting IsOpen
 * on the menu view model passed to the constructor. The view state lives only in that shared menu
 * view model, so anything else bound to it sees the change.
 */
namespace Client.Application.Workspace.Private
{
    using System.Windows.Input;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;

    using Client.Application.ApplicationWindow;

    [SingleInstance]
    public class MenuButtonControlViewModel : ViewModelBase, IMenuButtonControlViewModel
    {
        public MenuButtonControlViewModel(IAcsApplicationMenuViewModel applicationMenuViewModel)
        {
            this.AcsApplicationMenuViewModel = applicationMenuViewModel;

            // Both commands are created once here and call the private methods below.
            this.OpenContextMenuCommand = new RelayCommand(this.OpenContextMenu);
            this.CloseContextMenuCommand = new RelayCommand(this.CloseContextMenu);
        }

        public IAcsApplicationMenuViewModel AcsApplicationMenuViewModel { get; }

        public ICommand OpenContextMenuCommand { get; set; }

        public ICommand CloseContextMenuCommand { get; set; }

        private void OpenContextMenu()
        {
            this.AcsApplicationMenuViewModel.IsOpen = true;
        }

        private void CloseContextMenu()
        {
            this.AcsApplicationMenuViewModel.IsOpen = false;
        }
    }
}
