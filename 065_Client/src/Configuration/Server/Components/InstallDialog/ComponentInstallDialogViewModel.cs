/*
 * Install dialog variant whose target server is whatever the user currently picks in the base
 * class's server selection.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.UI.Controls.ServerSelection;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Server.Components.InstallDialog
{
    public class ComponentInstallDialogViewModel : ComponentInstallDialogViewModelBase
    {
        public ComponentInstallDialogViewModel(IGeneralUserSettings generalUserSettings, IViewService viewService, 
            IComponentFileSignature componentFileSignature, DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider)
            : base(generalUserSettings, viewService, componentFileSignature, dialogServerSelectionViewModelProvider)
        {
        }

        protected override ServerId ServerId => ServerSelectionViewModel.SelectedServerId;

        protected override bool OnOkCanExecute(object parameter)
        {
            // The selection is read on every evaluation, so OK is available only while install is
            // allowed and the chosen server is connected.
            return AllowInstall && ServerSelectionViewModel.SelectedServerViewModel.IsConnected;
        }
    }
}
