/*
 * Keeps the manual trigger buttons of one camera in an observable collection for the UI, in step
 * with the server. On load, PopulateButtons reads the camera's button configurations for the
 * selected server. If no server is selected yet, it waits for a selection first. It also
 * subscribes to configuration changes and camera binding changes, and their callbacks are
 * dispatched to the UI thread, where they add, update or remove buttons. Every change to the
 * collection re-raises IsButtonBarVisible. On unload, each button stops listening to state changes
 * and the server subscriptions are released. Every iteration and change of the collection happens
 * under syncRoot.
 */
namespace Client.Common.UI.Controls.ManualButtons
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using Client.Configuration.Rules.ButtonHandling;

    public class ManualButtonsContainerViewModel : ViewModelBase, IManualButtonsContainerViewModel
    {
        #region Private fields

        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Builds one button view model from a configuration. It is used both for the initial fill
        /// and for buttons added later by a binding change.
        /// </summary>
        private readonly Func<ButtonConfiguration, ManualTriggerButtonViewModel> buttonHandlingProvider;
        private readonly object syncRoot = new object();
        private readonly ObservableCollection<ManualTriggerButtonViewModel> buttons = new ObservableCollection<ManualTriggerButtonViewModel>();
        /// <summary>
        /// The server whose notifications PopulateButtons subscribed to. It is kept so OnUnloaded
        /// unsubscribes from that server even after the selection has moved on, and it stays Empty
        /// until PopulateButtons gets past its server check.
        /// </summary>
        private ServerId subscribedServerId = ServerId.Empty;
        #endregion Private fields

        public ManualButtonsContainerViewModel(IButtonConfigurationService buttonConfigurationService, IButtonSubscriptionService buttonSubscriptionService, IServerSelectionService serverSelectionService, IDispatcherService dispatcherService, Func<ButtonConfiguration, ManualTriggerButtonViewModel> buttonHandlingProvider)
        {
            this.buttonConfigurationService = buttonConfigurationService;
            this.serverSelectionService = serverSelectionService;
            this.dispatcherService = dispatcherService;
            this.buttonHandlingProvider = buttonHandlingProvider;
            this.buttonSubscriptionService = buttonSubscriptionService;
            this.buttons = new ObservableCollection<ManualTriggerButtonViewModel>();
        }

        #region Public properties

        /// <summary>
        /// Must be set before OnLoaded. A value of 0 or less makes load and unload skip the button
        /// fill and all server subscriptions.
        /// </summary>
        public int CameraId { get; set; }

        public ObservableCollection<ManualTriggerButtonViewModel> Buttons { get { return this.buttons; } }

        public bool IsButtonBarVisible
        {
            // Computed from Count and not stored; the class raises its change notification itself
            // after each fill and each collection change.
            get { return this.Buttons.Count > 0; }
        }
        #endregion Public properties

        #region Public methods

        public override void OnLoaded()
        {
            base.OnLoaded();
            // The CollectionChanged handler is attached only after the first fill, which is why
            // PopulateButtons raises IsButtonBarVisible itself.
            if (CameraId > 0)
            {
                PopulateButtons();
                this.Buttons.CollectionChanged += this.ButtonsChanged;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            lock (this.syncRoot)
            {
                foreach (var button in this.Buttons)
                {
                    button.UnsubscribeToStateChanges();
                }
            }
            if (CameraId > 0)
            {
                // Unsubscribes from the server that PopulateButtons subscribed to.
                this.buttonSubscriptionService.UnsubscribeConfigurationChange(this.subscribedServerId, this);
                this.buttonSubscriptionService.UnsubscribeCameraBindingChange(this.subscribedServerId, this, CameraId);
                this.Buttons.CollectionChanged -= this.ButtonsChanged;
            }
        }
        #endregion Public methods
        #region Private methods

        private void PopulateButtons()
        {
            // No server is chosen yet, so the whole fill is deferred until the first selection
            // change, which calls this method again.
            if (this.serverSelectionService.SelectedServerId == ServerId.Empty)
            {
                this.serverSelectionService.SelectedServerChanged += this.OnSelectedServerChanged;
                return;
            }

            var buttonConfigurations = this.buttonConfigurationService.GetCameraButtons(CameraId, this.serverSelectionService.SelectedServerId);
            // The subscriptions are made before the empty check, so a camera with no buttons yet
            // still hears about buttons that are bound to it later.
            this.buttonSubscriptionService.SubscribeConfigurationChange(this, this.HandleButtonConfigurationChanged, this.serverSelectionService.SelectedServerId);
            this.buttonSubscriptionService.SubscribeCameraBindingChange(this, CameraId, this.HandleButtonAssociationChanged, this.serverSelectionService.SelectedServerId);
            this.subscribedServerId = this.serverSelectionService.SelectedServerId;

            if (!buttonConfigurations.Any())
            {
                return;
            }

            lock (this.syncRoot)
            {
                // Clearing before the refill leaves exactly one view model per configuration when
                // the fill runs again. Each button starts listening to state changes before it is
                // added.
                this.Buttons.Clear();
                foreach (var buttonConfiguration in buttonConfigurations)
                {
                    var button = this.buttonHandlingProvider(buttonConfiguration);
                    button.SubscribeToStateChanges();
                    this.Buttons.Add(button);
                }
            }
            this.OnPropertiesChanged(() => this.IsButtonBarVisible);
        }

        private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // Detaching first makes this handler run for one selection change only;
            // PopulateButtons does not attach it again once a server is set.
            this.serverSelectionService.SelectedServerChanged -= this.OnSelectedServerChanged;
            PopulateButtons();
        }

        private void HandleButtonConfigurationChanged(ButtonConfigurationUpdate newButtonConfigurationUpdate)
        {
            // The change is applied through the dispatcher on the UI thread, since the collection
            // is bound to the view. Added is handled like Updated: it only refreshes an existing
            // button with that id, and new buttons arrive through binding Add updates instead. Any
            // other action throws inside the dispatched delegate.
            this.dispatcherService.DispatchOnUIThread(() =>
                                                      {
                                                          switch (newButtonConfigurationUpdate.Action)
                                                          {
                                                              case ButtonConfigurationAction.Removed:
                                                                  RemoveButtonConfiguration(newButtonConfigurationUpdate.ButtonId);
                                                                  return;
                                                              case ButtonConfigurationAction.Updated:
                                                              case ButtonConfigurationAction.Added:
                                                                  UpdateButtonConfiguration(newButtonConfigurationUpdate.Button);
                                                                  return;
                                                              default:
                                                                  throw Asserter.FailException(nameof(newButtonConfigurationUpdate));
                                                          }
                                                      });
        }

        private void UpdateButtonConfiguration(ButtonConfiguration configuration)
        {
            lock (this.syncRoot)
            {
                // Updates every button whose id matches, not just the first one; a configuration
                // with no matching button is ignored.
                foreach (var button in this.Buttons)
                {
                    if (button.ButtonId == configuration.Id)
                    {
                        button.UpdateConfiguration(configuration);
                    }
                }
            }
        }

        private void RemoveButtonConfiguration(int buttonConfigurationId)
        {
            ManualTriggerButtonViewModel configurationToRemove;
            lock (this.syncRoot)
            {
                // Only the first button with this id is removed. A missing id is logged and
                // otherwise ignored.
                configurationToRemove = this.Buttons.FirstOrDefault(config => config.ButtonId == buttonConfigurationId);
                if (configurationToRemove == null)
                {
                    Log.Info("Could not remove button with id {0} because it could not be found.", buttonConfigurationId);
                    return;
                }
                this.Buttons.Remove(configurationToRemove);
            }
        }

        private void HandleButtonAssociationChanged(BindingUpdate bindingUpdate)
        {
            this.dispatcherService.DispatchOnUIThread(()=>
                                                      {
                                                          // Only Add and Delete are handled; any other binding
                                                          // action is ignored.
                                                          switch (bindingUpdate.Action)
                                                          {
                                                              case BindingAction.Add:
                                                                  AddNewButton(bindingUpdate);
                                                                  break;
                                                              case BindingAction.Delete:
                                                                  DeleteButton(bindingUpdate);
                                                                  break;
                                                          }
                                                      });
        }

        private void DeleteButton(BindingUpdate bindingUpdate)
        {
            lock (this.syncRoot)
            {
                foreach (var button in this.Buttons)
                {
                    if (bindingUpdate.Binding.ButtonConfigurationId == button.ButtonId)
                    {
                        // Returning right after Remove is required, because changing the
                        // collection inside foreach would make the next iteration step throw. As a
                        // result, only the first matching button is removed.
                        this.Buttons.Remove(button);
                        return;
                    }
                }
            }
        }

        private void AddNewButton(BindingUpdate bindingUpdate)
        {
            // Re-reads the camera's configurations from the currently selected server, not from
            // subscribedServerId. A binding whose configuration is not in that list adds nothing.
            var camButtons = this.buttonConfigurationService.GetCameraButtons(CameraId, this.serverSelectionService.SelectedServerId);

            var config = camButtons.FirstOrDefault(b => b.Id == bindingUpdate.Binding.ButtonConfigurationId);
            if (config == null)
            {
                return;
            }

            var buttonConfigurations = new[] { config };
            // Wrapping the single configuration in an array just calls the provider once. A null
            // view model from the provider is logged and skipped.
            var newButton = buttonConfigurations.Select(this.buttonHandlingProvider).FirstOrDefault();

            if (newButton == null)
            {
                Log.Warn("Failed to add new button.");
                return;
            }
            lock (this.syncRoot)
            {
                this.Buttons.Add(newButton);
            }
            // The button starts listening to state changes only after it is in the collection, and
            // outside the lock.
            newButton.SubscribeToStateChanges();
            
        }

        private void ButtonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Log.Info("Button container for camera {0} changed.", this.CameraId);
            // Raised on every add, remove or clear, so a visibility binding follows the count; for
            // example, removing the last button hides the bar.
            this.OnPropertiesChanged(() => this.IsButtonBarVisible);
        }
        #endregion Private methods
    }
}
