/*
 * Keeps this control's selected server and the shared server selection service in step, in both
 * directions. When the service's selection changes, the matching server view model is selected
 * here. When the selection changes in this control, its id is written back to the service. Both
 * subscriptions are added in OnLoaded and removed in OnUnloaded, so syncing happens only while the
 * control is loaded.
 */
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using CA.Core.FeatureToggling;
using Client.Common.Cache;

namespace Client.Common.UI.Controls.ServerSelection
{
    public class MainServerSelectionControlViewModel : ServerSelectionControlViewModel, IMainServerSelectionControlViewModel
    {
        private readonly IServerSelectionService serverSelectionService;

        public MainServerSelectionControlViewModel(
            IServerInformationService serverInformationService,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            IDevelopmentFeatures developmentFeatures,
            ServerSelectionControlParameters parameters)
            : base(serverInformationService, cacheService, parameters)
        {
            this.serverSelectionService = serverSelectionService;
        }

        public override void OnLoaded()
        {
            serverSelectionService.SelectedServerChanged += HandleServiceServerSelectionChanged;
            ServerSelectionChanged += HandleViewModelServerSelectionChanged;
            // Handlers are attached before the base load runs, so any selection change raised
            // during base loading already reaches the service.
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            serverSelectionService.SelectedServerChanged -= HandleServiceServerSelectionChanged;
            ServerSelectionChanged -= HandleViewModelServerSelectionChanged;
            base.OnUnloaded();
        }

        private void HandleServiceServerSelectionChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // If no listed server has the new id, FirstOrDefault yields null and the selection is
            // cleared.
            SelectedServerViewModel = ServerViewModels.FirstOrDefault(viewModel => viewModel.ServerId == e.NewServerId);
        }

        private void HandleViewModelServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            serverSelectionService.SelectedServerId = e.SelectedServerId;
        }
    }
}
