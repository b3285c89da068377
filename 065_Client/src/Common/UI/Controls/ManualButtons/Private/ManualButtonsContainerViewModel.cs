/*
 * Keeps an observable list of manual trigger button view models for one camera in step with the
 * server's button configuration and binding notifications. When loaded with a camera whose
 * database id is positive, it reads the current buttons from the configuration service and builds
 * a view model for each through the factory delegate. It then listens to the subscription service,
 * and rebuilds the list when the camera's server connects or is added. Change notifications are
 * moved to the UI thread. A new button needs both its configuration and a binding to this camera,
 * so whichever arrives first waits in pendingButtonConfigs until the other arrives. Unloading
 * disposes the instance, which detaches every handler, disposes the buttons and clears all pending
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Common.UI.Controls.ManualButtons.Private
{
    /// <summary>
    /// OnLoaded resets the disposed flag, so an instance disposed by OnUnloaded can be loaded again
    /// and will subscribe afresh.
    /// </summary>
    internal class ManualButtonsContainerViewModel : ViewModelBase, IManualButtonsContainerViewModel, IDisposable
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Factory that builds one button view model from one configuration; it is called each time
        /// a button is added to the list.
        /// </summary>
        private readonly Func<ButtonConfiguration, ManualTriggerButtonViewModel> buttonHandlingProvider;

        /// <summary>
        /// Guards Buttons, pendingButtonConfigs and the subscribed ids. C# locks are reentrant, so
        /// AddButtonToCollection and TryConsumePendingConfig may take it again while a caller
        /// already holds it.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Keyed by button configuration id. A null value means the binding arrived and the
        /// configuration is awaited. A non-null value means the configuration arrived and the
        /// binding is awaited. An entry goes when the pair completes, when the button is removed or
        /// unbound, or on unsubscribe.
        /// </summary>
        private readonly Dictionary<int, ButtonConfiguration> pendingButtonConfigs = new Dictionary<int, ButtonConfiguration>();

        private CameraId cameraId;
        private bool disposed;
        /// <summary>
        /// Snapshot of CameraId taken at subscription time. Event filters compare against it rather
        /// than the live property. Both ids are set and cleared together, and a non-null pair means
        /// the subscription handlers are attached.
        /// </summary>
        private ServerId? subscribedServerId;
        private int? subscribedCameraId;

        public ManualButtonsContainerViewModel(
            IServerInformationService serverInformationService,
            IButtonConfigurationService buttonConfigurationService,
            IButtonSubscriptionService buttonSubscriptionService,
            IDispatcherService dispatcherService,
            Func<ButtonConfiguration, ManualTriggerButtonViewModel> buttonHandlingProvider)
        {
            this.serverInformationService = serverInformationService;
            this.buttonConfigurationService = buttonConfigurationService;
            this.dispatcherService = dispatcherService;
            this.buttonHandlingProvider = buttonHandlingProvider;
            this.buttonSubscriptionService = buttonSubscriptionService;
            Buttons = new ObservableCollection<ManualTriggerButtonViewModel>();
        }

        public CameraId CameraId
        {
            get => cameraId;
            // The setter only stores the value. A new camera takes effect on the next OnLoaded or
            // on a matching server connect or server added event.
            set => cameraId = value;
        }

        public ObservableCollection<ManualTriggerButtonViewModel> Buttons { get; }

        /// <summary>
        /// Derived on each read. Its change notification comes from ButtonsChanged and from the end
        /// of SubscribeToButtonChanges.
        /// </summary>
        public bool IsButtonBarVisible => Buttons.Count > 0;

        public override void OnLoaded()
        {
            base.OnLoaded();
            disposed = false; // Reset in case view is reloaded after unload

            // The lifted comparison is false when CameraId is null, so a missing camera or a zero
            // or negative database id skips the subscription.
            if (CameraId?.DatabaseId > 0)
            {
                SubscribeToButtonChanges();
            }

            // Unsubscribe first to prevent double subscription if OnLoaded is called multiple times
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
            serverInformationService.ServerAdded += OnServerAdded;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Unloading always disposes. Because OnLoaded clears the flag, a view that is loaded
            // again subscribes anew.
            Dispose();
        }

        public void Dispose()
        {
            // Makes repeated calls, such as an explicit Dispose followed by an unload, do nothing.
            if (disposed)
            {
                return;
            }
            // The flag is set before anything is detached, so UI-thread callbacks already queued,
            // and AddButtonToCollection, drop their work from this point on.
            disposed = true;

            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
            serverInformationService.ServerAdded -= OnServerAdded;

            UnsubscribeToButtonChanges();
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a transition to Connected for the camera's own server rebuilds the list. Other
            // servers and other states are ignored.
            if (e.ServerId != CameraId?.ServerId || e.NewConnectionState != ServerConnectionState.Connected)
            {
                return;
            }

            if (CameraId?.DatabaseId > 0)
            {
                // Rebuilds the whole list from the configuration service. SubscribeToButtonChanges
                // unsubscribes first, so this adds no second set of handlers.
                SubscribeToButtonChanges();
            }
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            // Acts only when the added servers include the camera's server.
            if (CameraId?.ServerId is null || !e.ServerIds.Contains(CameraId.ServerId))
            {
                return;
            }

            if (CameraId?.DatabaseId > 0)
            {
                SubscribeToButtonChanges();
            }
        }

        /// <summary>
        /// Disposes every button view model and empties the list. ButtonsChanged is detached before
        /// Clear, so the clear neither logs nor raises a visibility change.
        /// </summary>
        private void UnsubscribeToButtonChanges()
        {
            lock (syncRoot)
            {
                foreach (var button in this.Buttons)
                {
                    button.Dispose();
                }

                this.Buttons.CollectionChanged -= ButtonsChanged;
                this.Buttons.Clear();

                // Subscription handlers are detached only when a snapshot shows they were
                // attached, and the snapshot is cleared with them.
                if (subscribedServerId is not null && subscribedCameraId is not null)
                {
                    buttonSubscriptionService.ConfigurationChanged -= OnConfigurationChanged;
                    buttonSubscriptionService.BindingChanged -= OnBindingChanged;
                    subscribedServerId = null;
                    subscribedCameraId = null;
                }

                // Drops half-completed pairs, so a configuration or binding from an earlier
                // subscription cannot later produce a button.
                pendingButtonConfigs.Clear();
            }
        }

        private void SubscribeToButtonChanges()
        {
            // Resetting first lets this run on every load, reconnect or server added event. Each
            // time it leaves one handler of each kind and a freshly built list.
            UnsubscribeToButtonChanges();

            // Read outside the lock, so the service call does not hold syncRoot. ToList
            // materialises the result once.
            var allButtons = buttonConfigurationService.GetCameraButtons(CameraId.DatabaseId, CameraId.ServerId).ToList();

            lock (syncRoot)
            {
                // The snapshot is set before the handlers are attached, so the first notifications
                // are filtered against this camera.
                subscribedServerId = CameraId.ServerId;
                subscribedCameraId = CameraId.DatabaseId;
            }

            // The handlers are attached before the initial list is built, so changes raised in
            // between are received rather than missed.
            buttonSubscriptionService.ConfigurationChanged += OnConfigurationChanged;
            buttonSubscriptionService.BindingChanged += OnBindingChanged;

            lock (syncRoot)
            {
                // ButtonsChanged is still detached here, so the bulk load raises no per-item
                // notifications. A single visibility notification follows after the lock.
                Buttons.Clear();

                foreach (var button in allButtons)
                {
                    var buttonControl = buttonHandlingProvider.Invoke(button);
                    // Each view model starts watching its own state as soon as it is built.
                    buttonControl.SubscribeToStateChanges();
                    Buttons.Add(buttonControl);
                }

                Buttons.CollectionChanged += ButtonsChanged;
            }

            OnPropertiesChanged(() => IsButtonBarVisible);
        }

        private void OnConfigurationChanged(object sender, ButtonConfigurationChangedEventArgs e)
        {
            // Filters by server only. The camera is matched later through the binding, since a
            // configuration alone never becomes a button.
            if (e.ServerId != subscribedServerId)
            {
                return;
            }

            HandleButtonConfigurationChanged(e.Update);
        }

        private void OnBindingChanged(object sender, ButtonBindingChangedEventArgs e)
        {
            if (e.ServerId != subscribedServerId)
            {
                return;
            }

            // Only camera bindings for the subscribed camera go further. Other binding types and
            // other cameras are ignored.
            if (e.Update.Binding is ButtonCameraBinding cameraBinding
                && cameraBinding.CameraId == subscribedCameraId)
            {
                HandleButtonAssociationChanged(e.Update);
            }
        }

        private void HandleButtonConfigurationChanged(ButtonConfigurationUpdate newButtonConfigurationUpdate)
        {
            // The work changes the ObservableCollection, so it runs on the UI thread. The disposed
            // check drops callbacks queued before an unload.
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (disposed)
                {
                    return;
                }

                switch (newButtonConfigurationUpdate.Action)
                {
                    case ButtonConfigurationAction.Removed:
                        RemoveButtonConfiguration(newButtonConfigurationUpdate.ButtonId);
                        break;
                    case ButtonConfigurationAction.Added:
                        // An added configuration is not shown directly. It goes through pairing
                        // and becomes a button once a binding to this camera has arrived or
                        // arrives later.
                        TryAddPendingButton(newButtonConfigurationUpdate.ButtonId, newButtonConfigurationUpdate.Button);
                        break;
                    case ButtonConfigurationAction.Updated:
                        UpdateButtonConfiguration(newButtonConfigurationUpdate.Button);
                        break;
                    default:
                        // Any other action throws on the UI thread.
                        throw Asserter.FailException(nameof(newButtonConfigurationUpdate));
                }
            });
        }

        private void UpdateButtonConfiguration(ButtonConfiguration configuration)
        {
            lock (syncRoot)
            {
                // The ButtonId.HasValue check keeps view models without an id from matching.
                ManualTriggerButtonViewModel button = Buttons.FirstOrDefault(vm => vm.ButtonId.HasValue && vm.ButtonId == configuration.Id);

                if (button is null)
                {
                    // A configuration still awaiting its binding is replaced, so the button shows the latest one.
                    if (configuration.Id is int id && pendingButtonConfigs.TryGetValue(id, out ButtonConfiguration pendingConfig) && pendingConfig is not null)
                    {
                        pendingButtonConfigs[id] = configuration;
                        return;
                    }

                    // An id whose binding is pending (a null entry) also lands here. Only an Added
                    // action completes such a pair.
                    Log.Info($"Could not update button with id {configuration.Id} because it could not be found.");
                    return;
                }

                button.UpdateConfiguration(configuration);
            }
        }

        private void RemoveButtonConfiguration(int buttonConfigurationId)
        {
            lock (syncRoot)
            {
                // The pending entry is dropped first, so a later binding or configuration cannot
                // bring the removed button back.
                pendingButtonConfigs.Remove(buttonConfigurationId);

                ManualTriggerButtonViewModel button = Buttons.FirstOrDefault(config => config.ButtonId == buttonConfigurationId);

                if (button is null)
                {
                    Log.Info($"Could not remove button with id {buttonConfigurationId} because it could not be found.");
                    return;
                }

                // The button is disposed before removal, so it stops watching its state.
                button.Dispose();
                Buttons.Remove(button);
            }
        }

        private void HandleButtonAssociationChanged(BindingUpdate bindingUpdate)
        {
            dispatcherService.DispatchOnUIThread(() =>
            {
                if (disposed)
                {
                    return;
                }

                switch (bindingUpdate.Action)
                {
                    // Only Delete and Add are handled. Any other binding action is ignored.
                    case BindingAction.Delete:
                        DeleteButton(bindingUpdate);
                        break;
                    case BindingAction.Add:
                        UpdateButtonBinding(bindingUpdate);
                        break;
                }
            });
        }

        private void DeleteButton(BindingUpdate bindingUpdate)
        {
            lock (syncRoot)
            {
                // Unbinding cancels a pending pair in either direction.
                pendingButtonConfigs.Remove(bindingUpdate.Binding.ButtonConfigurationId);

                foreach (ManualTriggerButtonViewModel button in Buttons)
                {
                    if (bindingUpdate.Binding.ButtonConfigurationId == button.ButtonId)
                    {
                        button.Dispose();
                        Buttons.Remove(button);
                        // The break leaves the loop right after Remove, because continuing a
                        // foreach over a modified collection would throw.
                        break;
                    }
                }
            }
        }

        private void UpdateButtonBinding(BindingUpdate bindingUpdate)
        {
            // The id is read before the type check so that the error log can report it.
            int buttonId = bindingUpdate.Binding.ButtonConfigurationId;

            if (bindingUpdate.Binding is not ButtonCameraBinding cameraBinding)
            {
                Log.Error("UpdateButtonBinding: unexpected binding type {0} for button {1}", bindingUpdate.Binding?.GetType().Name, buttonId);
                return;
            }

            // Capture the local camera id once so that subsequent logging is consistent even if the
            // CameraId property is changed concurrently.
            CameraId localCameraId = CameraId;
            if (localCameraId is null)
            {
                Log.Debug("UpdateButtonBinding: CameraId is null, dropping binding notification for button {0}", buttonId);
                return;
            }

            lock (syncRoot)
            {
                // The first check runs before any query. A waiting configuration is consumed and
                // shown, and a duplicate binding stops here.
                if (TryConsumePendingConfig(buttonId, localCameraId))
                {
                    return;
                }
            }

            // Config is already in cache - deliver immediately, no pending needed.
            ButtonConfiguration cachedConfig;
            try
            {
                // The cache is queried outside the lock, using the binding's camera and the server
                // of the captured camera.
                cachedConfig = buttonConfigurationService
                    .GetCameraButtons(cameraBinding.CameraId, localCameraId.ServerId)
                    .FirstOrDefault(b => b.Id == buttonId);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("UpdateButtonBinding: failed to query cache for button {0} on camera {1}: {2}",
                    buttonId, localCameraId.DatabaseId, ex.Message);
                cachedConfig = null;
            }

            // Re-check pending state and register. This closes the race where a config
            // notification arrived while the cache query was running.
            lock (syncRoot)
            {
                // Example: the binding for button 7 misses the cache, so pending[7] is set to
                // null. A later Added for 7 finds the null entry in TryAddPendingButton, removes
                // it and adds the button.
                if (TryConsumePendingConfig(buttonId, localCameraId))
                {
                    return;
                }

                if (cachedConfig is not null)
                {
                    Log.Debug("UpdateButtonBinding: button {0} resolved from cache for camera {1}", buttonId, localCameraId.DatabaseId);
                    AddButtonToCollection(cachedConfig);
                }
                else
                {
                    Log.Debug("UpdateButtonBinding: button {0} not found in cache, registering as pending for camera {1}", buttonId, localCameraId.DatabaseId);
                    // The null value marks the binding as waiting for its configuration.
                    pendingButtonConfigs[buttonId] = null;
                }
            }
        }

        // Must be called while holding syncRoot.
        private bool TryConsumePendingConfig(int buttonId, CameraId localCameraId)
        {
            // Returns true whenever the id has an entry, whether it was consumed or was a
            // duplicate binding. It returns false only for an unknown id, so the caller then goes
            // on to the cache.
            if (pendingButtonConfigs.TryGetValue(buttonId, out ButtonConfiguration pendingConfig))
            {
                if (pendingConfig is not null)
                {
                    pendingButtonConfigs.Remove(buttonId);
                    AddButtonToCollection(pendingConfig);
                }
                else
                {
                    // A binding is already pending; we need to wait for the configuration.
                    Log.Debug("Received duplicate binding notification for button {0} while waiting for configuration on camera {1}", buttonId, localCameraId.DatabaseId);
                }

                return true;
            }

            return false;
        }

        private void TryAddPendingButton(int buttonConfigId, ButtonConfiguration configuration)
        {
            lock (syncRoot)
            {
                if (pendingButtonConfigs.TryGetValue(buttonConfigId, out ButtonConfiguration existingConfig))
                {
                    // If existingConfig is null, the binding arrived first and we can now show the button.
                    if (existingConfig is null)
                    {
                        pendingButtonConfigs.Remove(buttonConfigId);
                        AddButtonToCollection(configuration);
                    }
                    else
                    {
                        // A second Added while the binding is awaited keeps the configuration
                        // already stored.
                        Log.Info("Duplicate config notification for button {0} on camera {1} - configuration already stored, awaiting binding", buttonConfigId, CameraId?.DatabaseId);
                    }
                }
                else
                {
                    // Example: an Added for button 7 arrives before its binding, so the
                    // configuration is stored. The binding then takes it through
                    // TryConsumePendingConfig.
                    pendingButtonConfigs[buttonConfigId] = configuration;
                }
            }
        }

        private void AddButtonToCollection(ButtonConfiguration buttonConfiguration)
        {
            // Re-entered from callers that already hold syncRoot.
            lock (syncRoot)
            {
                // Pairs that complete after disposal produce no button.
                if (disposed)
                {
                    return;
                }

                // This happens when we get duplicate notifications of the same button.
                if (this.Buttons.Any(b => b.ButtonId == buttonConfiguration.Id))
                {
                    return;
                }

                var buttonViewModel = buttonHandlingProvider.Invoke(buttonConfiguration);
                if (buttonViewModel is null)
                {
                    Log.Warn("Failed to add new button - buttonHandlingProvider returned null for button id {0}", buttonConfiguration.Id);
                    return;
                }

                // Adding raises CollectionChanged. While subscribed, that runs ButtonsChanged and
                // so updates IsButtonBarVisible.
                this.Buttons.Add(buttonViewModel);
                buttonViewModel.SubscribeToStateChanges();
            }
        }

        /// <summary>
        /// Attached only between subscription and unsubscription, so it sees individual adds and
        /// removes but not the bulk load or the clear.
        /// </summary>
        private void ButtonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Log.Info("Button container for camera {0} changed.", CameraId);
            OnPropertiesChanged(() => IsButtonBarVisible);
        }
    }
}
