/*
 * Dialog form of the server selection view model: when the selected server is removed, the first
 * remaining entry is selected instead.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;

namespace Client.Common.UI.Controls.ServerSelection;

public class DialogServerSelectionControlViewModel(
    IServerInformationService serverInformationService,
    ICacheService cacheService,
    ServerSelectionControlParameters parameters)
    : ServerSelectionControlViewModel(serverInformationService, cacheService, parameters), IDialogServerSelectionControlViewModel
{
    protected override void RemovedSelectedServer()
    {
        // Null when no entry is left.
        SelectedServerViewModel = ServerViewModels.FirstOrDefault();
    }
}
