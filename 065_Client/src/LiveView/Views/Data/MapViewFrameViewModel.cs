/*
 * Drives a map view frame: on load it records the selected server, starts loading the map image
 * and builds one button item per map button configuration, placed by its map binding. It then
 * subscribes to button configuration changes and to map binding changes for this frame's id. Both
 * change handlers switch to the UI thread before touching Buttons. On unload each item drops its
 * state subscription, the collection is cleared and both service subscriptions are removed using
 * the server id captured at load.
 */
namespace Client.LiveView.Views.Data;

using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Rules.ButtonHandling;
using Telvonex.UI.UIDispatcher;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.LiveView.OnScreenControl.UI;
using Client.LiveView.Settings;
using Client.LiveView.Views.UI;
using Client.Views.Settings;

public class MapViewFrameViewModel : ViewFrameViewModel
{
    private readonly IServerSelectionService serverSelectionService;
    private readonly IButtonConfigurationService buttonService;
    private readonly IButtonSubscriptionService buttonSubscriptionService;
    private readonly IImageProvider imageProvider;

    private readonly IDispatcherService dispatcherService;
    /// <summary>
    /// Factory that creates one item view model per button configuration; it is used both for the
    /// initial load and when a binding is added later.
    /// </summary>
    private readonly Func<ButtonConfiguration, ButtonMapItemControlViewModel> buttonMapItemProvider;
    /// <summary>
    /// Captured in OnLoaded and reused in OnUnloaded, so unsubscribing targets the server the
    /// subscriptions were made on even if the selection has changed since.
    /// </summary>
    private ServerId serverId;
    /// <summary>
    /// -1 means no map binding subscription exists yet; LoadButtons sets it to the frame id, and
    /// OnUnloaded only unsubscribes binding changes when it is 0 or more.
    /// </summary>
    private int subscribeId = -1;

    public MapViewFrameViewModel(
        LayoutItem layoutItem,
        IViewFrameViewModel parentViewModel,
        IViewPageViewModel viewPageViewModel,
        IViewFrameViewModelProvider viewFrameViewModelProvider,
        IServerSelectionService serverSelectionService,
        IButtonConfigurationService buttonService,
        IButtonSubscriptionService buttonSubscriptionService,
        IImageProvider imageProvider,
        IDispatcherService dispatcherService,
        Func<ButtonConfiguration, ButtonMapItemControlViewModel> buttonMapItemProvider,
        ILiveViewUserSettings liveViewUserSettings)
        : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
    {
        this.serverSelectionService = serverSelectionService;
        this.buttonService = buttonService;
        this.buttonSubscriptionService = buttonSubscriptionService;
        this.imageProvider = imageProvider;
        this.dispatcherService = dispatcherService;
        this.buttonMapItemProvider = buttonMapItemProvider;
        this.OnScreenControlWindowViewModel = new OnScreenControlWindowViewModel();
        this.OnScreenControlOverlayViewModel = new OnScreenControlOverlayViewModel();
    }

    public ImageSource MapImageSource
    {
        get => this.Property(() => this.MapImageSource);
        private set => this.Property(() => this.MapImageSource, value);
    }

    public ObservableCollection<ButtonMapItemControlViewModel> Buttons { get; }
        = new ObservableCollection<ButtonMapItemControlViewModel>();

    /// <summary>
    /// Hides the base property with a cast, which throws InvalidCastException if the underlying
    /// frame is not a MapViewFrame.
    /// </summary>
    public new MapViewFrame ViewFrame => (MapViewFrame)base.ViewFrame;

    public System.Windows.Input.ICommand NavigateBackCommand
    {
        get { return this.Get<System.Windows.Input.ICommand>(); }
        set { this.Set(value); }
    }

    public OnScreenControlWindowViewModel OnScreenControlWindowViewModel
    {
        get => this.Get<OnScreenControlWindowViewModel>();
        set => this.Set(value);
    }

    public OnScreenControlOverlayViewModel OnScreenControlOverlayViewModel
    {
        get => this.Get<OnScreenControlOverlayViewModel>();
        set => this.Set(value);
    }

    public override void OnLoaded()
    {
        // Must be set first, because LoadButtons queries and subscribes with this server id.
        this.serverId = this.serverSelectionService.SelectedServerId;

        // The image load is not awaited, so buttons are built while it is still running;
        // MapImageSource is set once the provider returns.
        this.LoadMapImageAsync().FailOnFaulted();
        this.LoadButtons();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        // Iterates a copy so every item unsubscribes from state changes before the collection is
        // cleared.
        this.Buttons.ToList().ForEach(button => button.UnsubscribeToStateChanges());
        this.Buttons.Clear();

        if (this.subscribeId >= 0)
        {
            this.buttonSubscriptionService.UnsubscribeMapBindingChange(this.serverId, this, this.subscribeId);
        }

        // Removed unconditionally, even if LoadButtons never subscribed.
        this.buttonSubscriptionService.UnsubscribeConfigurationChange(this.serverId, this);
    }

    private void LoadButtons()
    {
        // Both lookups read ViewFrame.Id.Value, so a frame without an id throws
        // InvalidOperationException here.
        var buttonConfigurations = this.buttonService
            .GetMapButtons(this.ViewFrame.Id.Value, this.serverId);
        var buttonMapBindings = this.buttonService
            .GetMapBindings(this.ViewFrame.Id.Value, this.serverId);

        foreach (var button in buttonConfigurations)
        {
            var buttonMapItemControlViewModel = this.buttonMapItemProvider(button);
            // First throws if a configuration has no binding with its id; if several match, the
            // first one sets the position.
            buttonMapItemControlViewModel.SetButtonPositionInMap(buttonMapBindings.First(binding => binding.ButtonConfigurationId == button.Id));
            this.Buttons.Add(buttonMapItemControlViewModel);
        }

        // Records the frame id so OnUnloaded knows the map binding subscription was made.
        this.subscribeId = this.ViewFrame.Id.Value;
        this.buttonSubscriptionService.SubscribeConfigurationChange(this, this.OnButtonConfigurationChanged, this.serverId);
        this.buttonSubscriptionService.SubscribeMapBindingChange(this, this.ViewFrame.Id.Value, this.HandleButtonAssociationChanged, this.serverId);

        // The items loaded into Buttons are subscribed to state changes here.
        this.Buttons.ToList().ForEach(AddMapItems);
    }

    private async Task LoadMapImageAsync()
    {
        this.MapImageSource = await this.imageProvider.GetMapAsync(this, this.ViewFrame.ServerId, this.ViewFrame.MapImage);
    }

    private void OnButtonConfigurationChanged(ButtonConfigurationUpdate newButtonConfigurationUpdate)
    {
        // Buttons is only changed inside the dispatched delegate, on the UI thread.
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            switch (newButtonConfigurationUpdate.Action)
            {
                case ButtonConfigurationAction.Removed:
                    this.RemoveButtonConfiguration(newButtonConfigurationUpdate.ButtonId);
                    break;
                case ButtonConfigurationAction.Added:
                // Both actions only refresh existing items with a matching id; no item is created
                // here. New items come from a binding Add in AddNewButton.
                case ButtonConfigurationAction.Updated:
                    this.UpdateButtonConfiguration(newButtonConfigurationUpdate.Button);
                    break;
                default:
                    // Any other action throws inside the dispatched delegate rather than being
                    // ignored.
                    throw Asserter.FailException($"Unknown button configuration action: {newButtonConfigurationUpdate.Action}");
            }
        });
    }

    private void UpdateButtonConfiguration(ButtonConfiguration configuration)
    {
        // Every item with a matching configuration id is refreshed, so duplicates all receive the
        // new configuration.
        foreach (var config in this.Buttons.Where(buttonMapItemControlViewModel =>
                     buttonMapItemControlViewModel.ButtonConfigurationId == configuration.Id))
        {
            config.UpdateConfiguration(configuration);
        }
    }

    private void RemoveButtonConfiguration(int buttonConfigurationId)
    {
        // Only the first matching item is removed; an unknown id is logged and otherwise ignored.
        var itemToRemove = this.Buttons.FirstOrDefault(config => config.ButtonConfigurationId == buttonConfigurationId);
        if (itemToRemove == null)
        {
            Log.Info("Could not remove button with id {0} because it could not be found.", buttonConfigurationId);
            return;
        }

        this.Buttons.Remove(itemToRemove);
    }

    private void HandleButtonAssociationChanged(BindingUpdate bindingUpdate)
    {
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            // Only Delete and Add are handled; any other binding action does nothing.
            switch (bindingUpdate.Action)
            {
                case BindingAction.Delete:
                    this.RemoveButtonConfiguration(bindingUpdate.Binding.ButtonConfigurationId);
                    break;
                case BindingAction.Add:
                    this.AddNewButton(bindingUpdate);
                    break;
            }
        });
    }

    private void AddNewButton(BindingUpdate mapUpdate)
    {
        // Re-queries this frame's map buttons to find the configuration named by the new binding;
        // if none matches, an error is logged and no item is added.
        var configuration = this.buttonService
            .GetMapButtons(this.ViewFrame.Id.Value, this.serverId)
            .FirstOrDefault(b => b.Id == mapUpdate.Binding.ButtonConfigurationId);

        if (configuration == null)
        {
            Log.Error("Could not find button configuration for button {0}", mapUpdate.Binding.ButtonConfigurationId);
            return;
        }

        var buttonMapItemControlViewModel = this.buttonMapItemProvider(configuration);
        buttonMapItemControlViewModel.SetButtonPositionInMap(mapUpdate.Binding as ButtonMapBinding);
        this.Buttons.Add(buttonMapItemControlViewModel);
        // Items added after the initial load subscribe to state changes immediately, since the
        // pass in LoadButtons has already run.
        buttonMapItemControlViewModel.SubscribeToStateChanges();
    }

    /// <summary>
    /// Items that are not ButtonMapItemControlViewModel are skipped by the null-conditional call.
    /// </summary>
    private static void AddMapItems(MapItemControlViewModelBase mapItem)
    {
        (mapItem as ButtonMapItemControlViewModel)?.SubscribeToStateChanges();
    }
}
