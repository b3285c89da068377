/*
 * Backs a map view: it loads the map's background image on a background task and keeps a
 * collection of button view models placed at the positions their map bindings give. OnLoaded
 * listens for view frame property changes and starts an image load. When the map has an ID, it
 * also builds the buttons from a snapshot of configurations and bindings, then subscribes to
 * configuration and binding change events. Those events are filtered to this map's server and map,
 * and then add, remove or update entries in Buttons. OnUnloaded detaches those handlers, and the
 * IsEditMode setter passes the edit flag to every current button.
 */
namespace Client.Views.Map
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;

    using Client.Common.Telemetering;
    using Client.Configuration.Rules;
    using Client.Configuration.Rules.ButtonHandling;
    using Client.Properties;
    using Client.Tabs;
    using Client.Views.Data;
    using Client.Views.Map.Buttons;
    using Client.Views.OnScreenControl;
    using Client.Views.OnScreenControl.UI;

    public class MapViewModel : ContainerViewBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IButtonConfigurationService buttonService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IImageProvider imageProvider;
        /// <summary>
        /// Factories for the two kinds of button view model; CreateButtonItem picks one by the
        /// configuration's IsToggleButton flag.
        /// </summary>
        private readonly Func<ButtonConfiguration, ButtonMapItemViewModel> buttonProvider;
        private readonly Func<ButtonConfiguration, ToggleButtonMapItemViewModel> toggleButtonProvider;
        private readonly IViewService viewService;

        /// <summary>
        /// Holds at most one button per configuration ID, because AddButtonInternal skips IDs
        /// already present; LoadButtons empties and refills it on each load.
        /// </summary>
        public ConcurrentObservableCollection<ButtonMapItemViewModel> Buttons { get; } = new ConcurrentObservableCollection<ButtonMapItemViewModel>();

        public MapViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId, IDispatcherService dispatcherService, IButtonConfigurationService buttonService, IButtonSubscriptionService buttonSubscriptionService, IImageProvider imageProvider, Func<ButtonConfiguration, ButtonMapItemViewModel> buttonProvider, Func<ButtonConfiguration, ToggleButtonMapItemViewModel> toggleButtonProvider, IViewService viewService, ITabService tabService, IOnScreenControlMenuItemService onScreenControlMenuItemService)
            : base(layoutItem, parent, tabId)
        {
            this.dispatcherService = dispatcherService;
            this.buttonService = buttonService;
            this.buttonSubscriptionService = buttonSubscriptionService;
            this.imageProvider = imageProvider;
            this.buttonProvider = buttonProvider;
            this.toggleButtonProvider = toggleButtonProvider;
            this.viewService = viewService;

            this.IsNavigationStop = true;
            // Created once per map view; web items placed on this map pass on-screen control
            // responses into it.
            OnScreenControlWindowViewModel = new OnScreenControlWindowViewModel(tabService, dispatcherService, onScreenControlMenuItemService);
            SelectedChildren = new ObservableCollection<object>();

            this.IsNavigationEnabled = true;
        }

        /// <summary>
        /// Null when there is no layout item or its frame is not a MapViewFrame; OnLoaded and
        /// OnUnloaded return early in that case.
        /// </summary>
        public MapViewFrame ViewFrame => LayoutItem?.ViewFrame as MapViewFrame;

        public override bool IsEditMode
        {
            get => base.IsEditMode;
            // Only buttons already in the collection are updated here; buttons created later copy
            // the flag in CreateButtonItem.
            set
            {
                base.IsEditMode = value;
                foreach (ButtonMapItemViewModel button in this.Buttons)
                {
                    button.IsEditMode = value;
                }
            }
        }

        public bool IsNavigationEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ImageSource MapImageSource
        {
            get => Get<ImageSource>();
            set => this.Set(value);
        }

        public OnScreenControlWindowViewModel OnScreenControlWindowViewModel
        {
            get => Get<OnScreenControlWindowViewModel>();
            set => this.Set(value);
        }

        public ObservableCollection<object> SelectedChildren
        {
            get => Get<ObservableCollection<object>>();
            set => this.Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            if (this.ViewFrame is null)
            {
                return;
            }

            // Attached before the first image load, so a later MapImage change on the frame starts
            // another load through ViewFrameOnUpdated.
            this.ViewFrame.PropertyChanged += this.ViewFrameOnUpdated;

            // With no MapImage, no load starts, so a map without an image shows no warning message
            // box.
            if (this.ViewFrame.MapImage != null)
            {
                Task.Run(LoadMapImageAsync).CrashOnFaulted();
            }

            // The map's ID is not set when updating a template, so do not create buttons in this case
            if (!this.ViewFrame.Id.HasValue)
            {
                return;
            }

            // The button change subscriptions are added inside LoadButtons, so a map without an ID
            // receives no button updates.
            LoadButtons();
        }

        /// <summary>
        /// Detaches what OnLoaded and LoadButtons attached. Buttons stay in the collection until a
        /// later OnLoaded rebuilds them.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            if (this.ViewFrame is null)
            {
                return;
            }

            // Removing a handler that was never added is a no-op in C#, so this also works when
            // LoadButtons was skipped because the map had no ID.
            this.ViewFrame.PropertyChanged -= this.ViewFrameOnUpdated;

            this.buttonSubscriptionService.ConfigurationChanged -= this.OnButtonConfigurationChanged;
            this.buttonSubscriptionService.BindingChanged -= this.OnBindingChanged;
        }

        /// <summary>
        /// Needs ViewFrame and its Id to be non-null, which OnLoaded checks before calling it.
        /// </summary>
        private void LoadButtons()
        {
            var buttonConfigurations = this.buttonService.GetMapButtons(this.ViewFrame.Id.Value, this.ViewFrame.ServerId).ToList();
            var mapBindings = this.buttonService.GetMapBindings(this.ViewFrame.Id.Value, this.ViewFrame.ServerId).ToList();

            // Buttons kept from an earlier load may be stale, so they are rebuilt from the snapshot.
            foreach (var staleButton in this.Buttons.ToList())
            {
                this.Buttons.Remove(staleButton);
            }

            Log.Debug($"Adding {buttonConfigurations.Count} buttons to map {this.ViewFrame?.Name}.");

            foreach (var configuration in buttonConfigurations)
            {
                // First throws InvalidOperationException when no binding has this configuration's
                // ID, so every returned configuration is expected to have a binding.
                var mapBinding = mapBindings.First(b => b.ButtonConfigurationId == configuration.Id);
                this.AddButtonInternal(configuration, mapBinding);
            }

            // Handlers are attached once per load and removed in OnUnloaded, so an unload followed
            // by a load does not attach them twice.
            this.buttonSubscriptionService.ConfigurationChanged += this.OnButtonConfigurationChanged;
            this.buttonSubscriptionService.BindingChanged += this.OnBindingChanged;
        }

        private void OnBindingChanged(object sender, ButtonBindingChangedEventArgs e)
        {
            // Three checks keep only updates for this map: same server, a ButtonMapBinding, and
            // the same map ID. For example, a binding for map 4 is ignored by the view of map 5.
            if (e.ServerId != this.ViewFrame?.ServerId)
            {
                return;
            }

            if (e.Update.Binding is not ButtonMapBinding buttonBinding)
            {
                return;
            }

            // Avoid pointless changes from other maps
            if (buttonBinding.MapId != this.ViewFrame?.Id)
            {
                return;
            }

            this.HandleButtonAssociationChanged(e.Update);
        }

        private void OnButtonConfigurationChanged(object sender, ButtonConfigurationChangedEventArgs e)
        {
            if (e.ServerId != this.ViewFrame?.ServerId)
            {
                return;
            }

            this.OnButtonConfigurationChanged(e.Update);
        }

        private void UpdateButtonConfiguration(ButtonConfiguration configuration)
        {
            // Matches on configuration ID and swaps in the new configuration object; the button's
            // PosX and PosY stay as they were.
            var matchingModels = this.Buttons.Where(model => model.Configuration?.Id == configuration.Id);

            foreach (var matchingModel in matchingModels)
            {
                Log.Debug("Updating button {0} to {1}", matchingModel.Configuration, configuration);
                matchingModel.Configuration = configuration;
            }
        }

        private ButtonMapItemViewModel CreateButtonItem(ButtonConfiguration configuration, ButtonMapBinding mapBinding)
        {
            var buttonViewModel = configuration.IsToggleButton
                ? toggleButtonProvider(configuration)
                : buttonProvider(configuration);

            buttonViewModel.PosX = mapBinding.PosX;
            buttonViewModel.PosY = mapBinding.PosY;

            // Copying the current edit flag keeps a button added during editing in step with the
            // buttons the IsEditMode setter already changed.
            buttonViewModel.IsEditMode = this.IsEditMode;

            return buttonViewModel;
        }

        private void RemoveButton(int configurationId)
        {
            // Only the first match is removed; duplicates cannot exist because AddButtonInternal
            // refuses a configuration ID that is already present.
            var buttonToRemove = this.Buttons
                .FirstOrDefault(config => config.Configuration?.Id == configurationId);

            if (buttonToRemove is null)
            {
                Log.Debug($"Button doesn't exist on map {this.ViewFrame?.Name}");
                return;
            }

            Log.Debug($"Removing button {buttonToRemove.Configuration} from map {this.ViewFrame?.Name}");
            this.Buttons.Remove(buttonToRemove);
        }

        private void AddButton(BindingUpdate mapUpdate)
        {
            // Reads the map's configurations from the service again to find the one the new
            // binding refers to. If it is not among them, nothing is added.
            var configuration = this.buttonService.GetMapButtons(this.ViewFrame.Id.Value, this.ViewFrame.ServerId)
                .FirstOrDefault(b => b.Id == mapUpdate.Binding.ButtonConfigurationId);

            if (configuration is null)
            {
                return;
            }

            // The cast holds because OnBindingChanged only forwards updates whose binding is a
            // ButtonMapBinding.
            this.AddButtonInternal(configuration, (ButtonMapBinding)mapUpdate.Binding);
        }

        private void AddButtonInternal(ButtonConfiguration configuration, ButtonMapBinding binding)
        {
            // A repeated Add update for a configuration already on the map leaves the single
            // existing button in place.
            if (this.Buttons.Any(b => b.Configuration.Id == configuration.Id))
            {
                Log.Debug($"Button {configuration} already exists on map {this.ViewFrame?.Name}");
                return;
            }

            Log.Debug($"Adding button {configuration} to map {this.ViewFrame?.Name}");
            this.Buttons.Add(this.CreateButtonItem(configuration, binding));
        }

        /// <summary>
        /// Runs on a thread-pool task started by OnLoaded or ViewFrameOnUpdated. A null path and a
        /// non-fatal exception both reach the warning message box; only a non-null path returns
        /// before it.
        /// </summary>
        private async Task LoadMapImageAsync()
        {
            try
            {
                var imagePath = await this.imageProvider.GetMapAsync(this.ViewFrame);
                if (imagePath is not null)
                {
                    this.SetMapImage(imagePath);
                    return;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to load map image from server, {ex}");
            }

            viewService.ShowMessageBoxWithTelemetry(this,
                Resources.Views_Failed_Retrieving_MapImage,
                Resources.Views_New_MapViewFrameName,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                (UserInteractionTelemetryResources.FailedRetrievingMapImage));
        }

        private void SetMapImage(string path)
        {
            // Called from a background task, so the BitmapImage is built and assigned on the UI
            // thread through the dispatcher. InvalidateRequerySuggested then asks WPF to check
            // command CanExecute states again.
            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                this.MapImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(path));
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private void ViewFrameOnUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof yields only the member name, "MapImage", so only changes to that property
            // start a reload.
            if (e.PropertyName != nameof(this.ViewFrame.MapImage))
            {
                return;
            }

            Task.Run(LoadMapImageAsync).CrashOnFaulted();
        }

        private void HandleButtonAssociationChanged(BindingUpdate bindingUpdate)
        {
            // Only Delete and Add are handled; any other binding action is ignored without an
            // error.
            switch (bindingUpdate.Action)
            {
                case BindingAction.Delete:
                    this.RemoveButton(bindingUpdate.Binding.ButtonConfigurationId);
                    break;
                case BindingAction.Add:
                    this.AddButton(bindingUpdate);
                    break;
            }
        }

        private void OnButtonConfigurationChanged(ButtonConfigurationUpdate newButtonConfigurationUpdate)
        {
            // Added is handled like Updated and only refreshes buttons already present. Buttons
            // are placed only through LoadButtons or a binding Add, and both need a binding.
            // Unknown actions throw.
            switch (newButtonConfigurationUpdate.Action)
            {
                case ButtonConfigurationAction.Removed:
                    this.RemoveButton(newButtonConfigurationUpdate.ButtonId);
                    break;
                case ButtonConfigurationAction.Added:
                case ButtonConfigurationAction.Updated:
                    this.UpdateButtonConfiguration(newButtonConfigurationUpdate.Button);
                    break;
                default:
                    throw Asserter.FailException($"Unknown button configuration action: {newButtonConfigurationUpdate.Action}");
            }
        }
    }
}
