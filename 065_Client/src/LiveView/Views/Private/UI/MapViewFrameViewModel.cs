/*
 * View model for a map view frame that loads the map image and the buttons placed on the map for
 * the selected server, and keeps those buttons in step with configuration and binding changes.
 * OnLoaded records the server id, starts the image load without awaiting it and builds the button
 * list. OnUnloaded ends the button and service subscriptions with that same id. Change callbacks
 * are dispatched to the UI thread before they touch Buttons, the collection the view binds to.
 * Buttons added at load and buttons added later through a new binding both have their state
 * subscription started.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Cameras.ViewSettings.Private;
using Client.Configuration.Rules.ButtonHandling;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    public class MapViewFrameViewModel : ViewFrameViewModel
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly IButtonConfigurationService buttonService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IImageProvider imageProvider;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Changes to this collection are made on the UI thread, either directly in the load path
        /// or inside dispatched callbacks.
        /// </summary>
        private readonly ObservableCollection<ButtonMapItemControlViewModel> buttons = new ObservableCollection<ButtonMapItemControlViewModel>();
        private readonly Func<ButtonConfiguration, ButtonMapItemControlViewModel> buttonMapItemProvider;
        /// <summary>
        /// Captured once in OnLoaded, so unsubscribing uses the same server as subscribing even if
        /// the selection changes in between.
        /// </summary>
        private ServerId serverId;

        public MapViewFrameViewModel(LayoutItemDO layoutItem,
            IViewFrameViewModel parentViewModel,
            IViewPageViewModel viewPageViewModel,
            IViewFrameViewModelProvider viewFrameViewModelProvider,
            IServerSelectionService serverSelectionService,
            IButtonConfigurationService buttonService,
            IButtonSubscriptionService buttonSubscriptionService,
            IImageProvider imageProvider,
            IDispatcherService dispatcherService,
            Func<ButtonConfiguration, ButtonMapItemControlViewModel> buttonMapItemProvider)
            :
            base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider)
        {
            this.serverSelectionService = serverSelectionService;
            this.buttonService = buttonService;
            this.buttonSubscriptionService = buttonSubscriptionService;
            this.imageProvider = imageProvider;
            this.dispatcherService = dispatcherService;
            this.buttonMapItemProvider = buttonMapItemProvider;
        }

        public ObservableCollection<ButtonMapItemControlViewModel> Buttons { get { return buttons; } }
        /// <summary>
        /// Throws InvalidCastException if the base frame is not a MapViewFrameDO.
        /// </summary>
        public MapViewFrameDO ViewFrame { get { return (MapViewFrameDO)base.ViewFrame; } }
        public ImageSource MapImageSource { get { return Property(()=>MapImageSource); } private set { Property(()=>MapImageSource, value); } }

        public ICommand NavigateBackCommand
		{
            get { return Get<ICommand>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            // Must be set before LoadButtons, because every service call there is keyed by this
            // id.
            serverId = serverSelectionService.SelectedServerId;

            // The image load runs unawaited so buttons load in the meantime; a faulted load is
            // passed to FailOnFaulted.
            LoadMapImageAsync().FailOnFaulted();
            LoadButtons();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Each button's state subscription is ended before the collection is cleared, working
            // over a copy of the list.
            Buttons.ToList().ForEach(button => button.UnsubscribeToStateChanges());
            Buttons.Clear();
            // Uses the same server id and frame id as the matching subscribe call in LoadButtons.
            buttonSubscriptionService.UnsubscribeMapBindingChange(serverId, this, ViewFrame.Id.Value);
            buttonSubscriptionService.UnsubscribeConfigurationChange(serverId, this);
        }

        void LoadButtons()
        {
            var buttonList = buttonService.GetMapButtons(ViewFrame.Id.Value, serverId);
            var buttonMapBindingList = buttonService.GetMapBindings(ViewFrame.Id.Value, serverId);
            foreach (var button in buttonList)
            {
                var buttonMapItem = buttonMapItemProvider(button);
                // First throws InvalidOperationException if a configured button has no binding on
                // this map.
                buttonMapItem.SetButtonPositionInMap(buttonMapBindingList.First(binding => binding.ButtonConfigurationId == button.Id));
                Buttons.Add(buttonMapItem);
            }

            // The change subscriptions start only after the initial buttons are in the collection,
            // so callbacks act on a complete list.
            buttonSubscriptionService.SubscribeConfigurationChange(this, OnButtonConfigurationChanged, serverId);
            buttonSubscriptionService.SubscribeMapBindingChange(this, ViewFrame.Id.Value,
                HandleButtonAssociationChanged, serverId);

            // These are the items already added to Buttons; only their state subscription is
            // started here.
            Buttons.Select(
                b =>
                {
                    var newButton = b;
                    return newButton;
                }).ToList().ForEach(AddMapItems);
        }

        async Task LoadMapImageAsync()
        {
            MapImageSource = await imageProvider.GetMapAsync(ViewFrame.ServerId, ViewFrame.MapImage);
        }

        void OnButtonConfigurationChanged(ButtonConfigurationUpdate newButtonConfigurationUpdate)
        {
            // The service may raise this callback off the UI thread, so Buttons is only touched
            // inside the dispatched action.
            dispatcherService.DispatchOnUIThread(() =>
            {
                switch (newButtonConfigurationUpdate.Action)
                {
                    case ButtonConfigurationAction.Removed:
                        RemoveButtonConfiguration(newButtonConfigurationUpdate.ButtonId);
                        break;
                    case ButtonConfigurationAction.Added:
                    // Added is handled like Updated: it only refreshes existing items with that
                    // id. New items on the map are created only through a binding Add.
                    case ButtonConfigurationAction.Updated:
                        UpdateButtonConfiguration(newButtonConfigurationUpdate.Button);
                        break;
                    default:
                        // Any other action throws inside the dispatched action, not at the caller.
                        throw Asserter.FailException("Unknown button configuration action: " + newButtonConfigurationUpdate.Action);
                }
            });
        }

        private void UpdateButtonConfiguration(ButtonConfiguration configuration)
        {
            // Every item with a matching id is updated, so none, one or several may change.
            foreach (var mapItem in Buttons.Where(buttonMapItemControlViewModel => buttonMapItemControlViewModel.ButtonConfigurationId == configuration.Id))
            {
                mapItem.UpdateConfiguration(configuration);
            }
        }

        void RemoveButtonConfiguration(int buttonConfigurationId)
        {
            // Only the first matching item is removed. A missing id is logged at info level and
            // nothing else happens.
            var button = Buttons.FirstOrDefault(config => config.ButtonConfigurationId == buttonConfigurationId);
            if (button == null)
            {
                Log.Info("Could not remove button with id {0} because it could not be found.", buttonConfigurationId);
            }
            else
            {
                // Remove button configuration from view
                Buttons.Remove(button);
            }
        }

        void HandleButtonAssociationChanged(BindingUpdate bindingUpdate)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                // Binding actions other than Add and Delete are ignored.
                switch (bindingUpdate.Action)
                {
                    case BindingAction.Add:
                        AddNewButton(bindingUpdate);
                        break;
                    case BindingAction.Delete:
                        RemoveButtonConfiguration(bindingUpdate.Binding.ButtonConfigurationId);
                        break;
                }
            });
        }

        void AddNewButton(BindingUpdate mapUpdate)
        {
            // The configuration is looked up again from the service, so a binding whose button is
            // not among this map's buttons is logged as an error and skipped.
            var button = buttonService.GetMapButtons(ViewFrame.Id.Value, serverId).FirstOrDefault(b => b.Id == mapUpdate.Binding.ButtonConfigurationId);

            if (button == null)
            {
                Log.Error("Could not find button configuration for button {0}", mapUpdate.Binding.ButtonConfigurationId);
                return;
            }

            var newMapItem = buttonMapItemProvider(button);
            // The as cast passes null when the binding is not a ButtonMapBinding.
            newMapItem.SetButtonPositionInMap(mapUpdate.Binding as ButtonMapBinding);

            Buttons.Add(newMapItem);
            // Unlike the load path, the state subscription starts right after this single item is
            // added.
            newMapItem.SubscribeToStateChanges();
        }

        void AddMapItems(MapItemControlViewModelBase mapItem)
        {
            // Items that are not button map items are skipped without error.
            var buttonMapItem = mapItem as ButtonMapItemControlViewModel;
            if (buttonMapItem != null)
            {
                buttonMapItem.SubscribeToStateChanges();
            }
        }
    }
}
