/*
 * Update dialog variant tied to one server fixed at construction. The base receives a
 * server-selection provider whose factory returns null, and OK depends only on AllowInstall, never
 * on server connectivity.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.UI.Controls.ServerSelection;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Server.Components.UpdateDialog
{
    public class ComponentUpdateDialogViewModel : ComponentInstallDialogViewModelBase
    {
        public ComponentUpdateDialogViewModel(IGeneralUserSettings generalUserSettings, IViewService viewService, 
            IComponentFileSignature componentFileSignature, ServerId serverId) 
            : base(generalUserSettings, viewService, componentFileSignature, 
                  new DialogServerSelectionViewModelProvider(parameters => null))
        {
            // The get-only override is assigned once here, so ServerId stays the same for the
            // dialog's whole lifetime.
            ServerId = serverId;
        }

        protected override ServerId ServerId { get; }

        protected override bool OnOkCanExecute(object parameter)
        {
            return AllowInstall;
        }
    }
}
