/*
 * Keeps a per-server, in-memory copy of button configurations and their bindings to cameras and to
 * maps. ExecuteFlushTaskAsync fills it by fetching everything from the button handling facade,
 * clearing, converting and re-adding. Once InternalStartUpdating has run, binding, state and
 * configuration events keep it current. Bindings live in two dictionaries keyed by camera id or
 * map id, each holding a list of bindings. Configurations live in one flat list, and lookups join
 * the two through ButtonConfigurationId. The collections and their inner lists are read and
 * changed under syncRoot.
 */
using WindowsClientApi.Video.ButtonHandling;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.ButtonHandling;

namespace Client.Configuration.Rules.ButtonHandling.Private
{
    /// <summary>
    /// Configurations and bindings are held separately, so a binding can outlive its configuration
    /// and a configuration can exist without a binding; readers skip bindings whose configuration
    /// is missing.
    /// </summary>
    public class ButtonConfigurationCache : BaseCache, IButtonConfigurationCache
    {
        private readonly IButtonSubscriptionService buttonSubscriptionService;
        private readonly IServerInformationService serverInformationService;
        private readonly IButtonHandlingFacade buttonHandlingFacade;
        /// <summary>
        /// Events whose ServerId differs from this value are ignored, and the bulk fetch casts it
        /// to ServerIdDto.
        /// </summary>
        private readonly ServerId serverId;

        /// <summary>
        /// Keyed by camera id; each value is a plain List in insertion order. Readers cast every
        /// element to ButtonCameraBinding, so only camera bindings may be stored here.
        /// </summary>
        private readonly ConcurrentDictionary<int, IList<ButtonBinding>> cachedCameraButtonBindings;
        private readonly ConcurrentDictionary<int, IList<ButtonBinding>> cachedMapButtonBindings;
        /// <summary>
        /// Shared by camera and map lookups; searched linearly by Id, and bulk adds insert each id
        /// at most once.
        /// </summary>
        private readonly IList<ButtonConfiguration> cachedButtonConfigurations;
        private readonly ILog log = Log.Create();
        /// <summary>
        /// Guards all three collections, including the lists inside the dictionaries. C# lock is
        /// reentrant on the same thread, so nested calls such as GetCameraBindingsByButtonId into
        /// GetCameras do not deadlock.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Prevents attaching OnConnectionStateChanged twice when InternalStartUpdating runs
        /// repeatedly, including when it runs from that handler itself.
        /// </summary>
        private bool isOnConnectionStateChangedHandlerActive;

        public ButtonConfigurationCache(ServerId serverId,
            IButtonSubscriptionService buttonSubscriptionService,
            IButtonHandlingFacade buttonHandlingFacade,
            IServerInformationService serverInformationService)
        {
            this.serverId = serverId;
            this.buttonSubscriptionService = buttonSubscriptionService;
            this.buttonHandlingFacade = buttonHandlingFacade;
            this.serverInformationService = serverInformationService;
            cachedCameraButtonBindings = new ConcurrentDictionary<int, IList<ButtonBinding>>();
            cachedMapButtonBindings = new ConcurrentDictionary<int, IList<ButtonBinding>>();
            cachedButtonConfigurations = new List<ButtonConfiguration>();
        }

        protected override ILog Logger => log;

        /// <inheritdoc/>
        public IEnumerable<ButtonConfiguration> GetButtons(int id, BindingType type)
        {
            // Camera and Map pick the matching dictionary; any other enum value throws.
            switch (type)
            {
                case BindingType.Camera:
                    return GetCachedButtons(id, cachedCameraButtonBindings);
                case BindingType.Map:
                    return GetCachedButtons(id, cachedMapButtonBindings);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <inheritdoc/>
        public IEnumerable<int> GetCameras(int buttonId)
        {
            lock (syncRoot)
            {
                var cameraIds = new List<int>();

                // Values are copied with ToList before iterating. For example, if camera 5 has
                // bindings to buttons 1 and 2 and camera 9 binds button 2, GetCameras(2) returns
                // [5, 9]. A camera with two bindings to the same button appears twice.
                foreach (var bindings in cachedCameraButtonBindings.Values.ToList())
                {
                    cameraIds.AddRange(bindings
                        .Where(binding => binding.ButtonConfigurationId == buttonId)
                        .Select(binding => ((ButtonCameraBinding)binding).CameraId));
                }

                return cameraIds;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<int> GetMaps(int buttonId)
        {
            lock (syncRoot)
            {
                // Collects map ids, despite the variable name, in the same way GetCameras collects
                // camera ids.
                var cameraIds = new List<int>();

                foreach (var bindings in cachedMapButtonBindings.Values.ToList())
                {
                    cameraIds.AddRange(bindings
                        .Where(binding => binding.ButtonConfigurationId == buttonId)
                        .Select(binding => ((ButtonMapBinding)binding).MapId));
                }

                return cameraIds;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ButtonCameraBinding> GetCameraBindings(int cameraId)
        {
            lock (syncRoot)
            {
                // An unknown camera id yields an empty list, never null.
                if (!cachedCameraButtonBindings.TryGetValue(cameraId, out var cachedBindings))
                {
                    return new List<ButtonCameraBinding>();
                }

                // Returns a new list, so later adds or removes in the cache do not change what the
                // caller enumerates; the binding objects themselves are shared with the cache.
                return cachedBindings.Select(binding => (ButtonCameraBinding)binding).ToList();
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ButtonCameraBinding> GetCameraBindingsByButtonId(int buttonId)
        {
            lock (syncRoot)
            {
                var foundBindings = new List<ButtonCameraBinding>();
                // Returns every binding of each camera that carries this button, including
                // bindings to other buttons. For example, if camera 5 binds buttons 1 and 2,
                // GetCameraBindingsByButtonId(2) returns both. A camera listed twice by GetCameras
                // contributes its bindings twice.
                foreach (var camId in GetCameras(buttonId))
                {
                    foundBindings.AddRange(GetCameraBindings(camId));
                }

                return foundBindings;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ButtonMapBinding> GetMapBindings(int mapId)
        {
            lock (syncRoot)
            {
                if (!cachedMapButtonBindings.TryGetValue(mapId, out var cachedBindings))
                {
                    return new List<ButtonMapBinding>();
                }

                return cachedBindings.Select(binding => (ButtonMapBinding)binding).ToList();
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ButtonMapBinding> GetMapBindingsByButtonId(int buttonId)
        {
            lock (syncRoot)
            {
                var foundBindings = new List<ButtonMapBinding>();
                // Same expansion as the camera variant: all bindings of every map that has this
                // button.
                foreach (var mapId in GetMaps(buttonId))
                {
                    foundBindings.AddRange(GetMapBindings(mapId));
                }

                return foundBindings;
            }
        }

        /// <inheritdoc/>
        public void AddButtonConfigurations(IReadOnlyList<ButtonConfiguration> buttonConfigurations,
            IReadOnlyList<ButtonCameraBinding> buttonCameraBindings, IReadOnlyList<ButtonMapBinding> buttonMapBindings)
        {
            // Configurations are cached only when some camera or map binding references them, so a
            // configuration with no binding in either list is not added. This method takes no lock
            // of its own; ExecuteFlushTaskAsync holds syncRoot around it.
            AddCameraButtonBindings(buttonConfigurations, buttonCameraBindings);
            AddMapButtonBindings(buttonConfigurations, buttonMapBindings);
        }

        /// <inheritdoc/>
        public void AddButtonAssociation(ButtonBinding buttonBinding, BindingType type)
        {
            switch (type)
            {
                case BindingType.Camera:
                    // The binding must be a ButtonCameraBinding; the as cast turns any other type
                    // into null before AddCameraAssociation reads CameraId.
                    AddCameraAssociation(buttonBinding as ButtonCameraBinding);
                    break;
                case BindingType.Map:
                    AddMapAssociation(buttonBinding as ButtonMapBinding);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            // Empties both binding dictionaries and the configuration list through ClearCache.
            ClearCache();
        }

        /// <inheritdoc/>
        public void RemoveButtonBinding(int id, int buttonConfigurationId, BindingType type)
        {
            switch (type)
            {
                case BindingType.Camera:
                    // Here id is a camera id; in the Map branch it is a map id.
                    RemoveCachedButtonBinding(id, buttonConfigurationId, cachedCameraButtonBindings);
                    break;
                case BindingType.Map:
                    RemoveCachedButtonBinding(id, buttonConfigurationId, cachedMapButtonBindings);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <inheritdoc/>
        public void SetState(int buttonId, ButtonState newState)
        {
            lock (syncRoot)
            {
                // Changes the cached object in place, so configurations already returned by
                // GetButtons show the new state.
                var buttonConfig = cachedButtonConfigurations.FirstOrDefault(c => c.Id == buttonId);
                if (buttonConfig == null)
                {
                    // An unknown id is only logged; no configuration is created for it.
                    Log.Warn(
                        "ButtonConfiguration with id {0} not found in cache.",
                        buttonId);
                    return;
                }

                buttonConfig.ButtonState = newState;
            }
        }

        /// <inheritdoc/>
        public void UpdateButtonConfiguration(ButtonConfigurationUpdate newButtonConfigurationUpdate)
        {
            // Added and Updated share one path that replaces by id, so an Updated for an unknown
            // id behaves like Added.
            switch (newButtonConfigurationUpdate.Action)
            {
                case ButtonConfigurationAction.Removed:
                    // Bindings to the removed configuration stay in the dictionaries.
                    // GetCachedButtons then skips them because its lookup returns null.
                    RemoveButtonConfiguration(newButtonConfigurationUpdate.ButtonId);
                    break;
                case ButtonConfigurationAction.Added:
                case ButtonConfigurationAction.Updated:
                    AddOrReplaceButtonConfiguration(newButtonConfigurationUpdate);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(newButtonConfigurationUpdate));
            }
        }

        protected override async Task ExecuteFlushTaskAsync(CancellationToken ct)
        {
            Logger.Debug("ExecuteFlushTaskAsync");
            // The fetch runs before any lock and before clearing, so a failing or cancelled fetch
            // leaves the existing cache untouched.
            var buttonData = await buttonHandlingFacade.GetAllButtonDataAsync((ServerIdDto)serverId, ct);

            IReadOnlyList<ButtonConfiguration> buttonConfigurations;
            IReadOnlyList<ButtonCameraBinding> buttonCameraBindings;
            IReadOnlyList<ButtonMapBinding> buttonMapBindings;

            // The lock is released between clearing and re-adding, so readers in that window see
            // an empty cache.
            lock (syncRoot)
            {
                ClearCache();
            }

            // Conversion happens outside the lock; only the final insert holds syncRoot again.
            buttonConfigurations = buttonData.ButtonConfigurations.FromDto().ToList();
            buttonCameraBindings = Converter.ConvertButtonCameraBindingsFromDto(buttonData.CameraBindings.ToList());
            buttonMapBindings = Converter.ConvertButtonMapBindingsFromDto(buttonData.MapBindings.ToList());

            lock (syncRoot)
            {
                AddButtonConfigurations(buttonConfigurations, buttonCameraBindings, buttonMapBindings);
            }
        }

        /// <summary>
        /// This cache keeps no version numbers, so there is nothing to reset.
        /// </summary>
        protected override void ClearVersionNumbers()
        {
        }

        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription per event, even
        /// across repeated calls. Removing a handler that is not attached does nothing in a C#
        /// event.
        /// </summary>
        protected override void InternalStartUpdating()
        {
            Logger.Debug("Start updating");

            if (!isOnConnectionStateChangedHandlerActive)
            {
                serverInformationService.ServerConnectionStateChanged += OnConnectionStateChanged;
                isOnConnectionStateChangedHandlerActive = true;
            }

            buttonSubscriptionService.BindingChanged -= OnBindingChanged;
            buttonSubscriptionService.StateChanged -= OnStateChanged;
            buttonSubscriptionService.ConfigurationChanged -= OnConfigurationChanged;
            buttonSubscriptionService.BindingChanged += OnBindingChanged;
            buttonSubscriptionService.StateChanged += OnStateChanged;
            buttonSubscriptionService.ConfigurationChanged += OnConfigurationChanged;
        }

        /// <summary>
        /// Detaches every handler and resets the flag, so a later InternalStartUpdating attaches
        /// the connection handler again.
        /// </summary>
        protected override void InternalStopUpdating()
        {
            serverInformationService.ServerConnectionStateChanged -= OnConnectionStateChanged;
            isOnConnectionStateChangedHandlerActive = false;

            buttonSubscriptionService.BindingChanged -= OnBindingChanged;
            buttonSubscriptionService.StateChanged -= OnStateChanged;
            buttonSubscriptionService.ConfigurationChanged -= OnConfigurationChanged;
        }

        /// <summary>
        /// Resolves each binding under the given id to its cached configuration, in binding-list
        /// order. For example, if camera 5 binds configs 1 and 3 and only 1 is cached, the result
        /// is [config 1]. An empty result is logged at debug level.
        /// </summary>
        private IEnumerable<ButtonConfiguration> GetCachedButtons(int id, ConcurrentDictionary<int, IList<ButtonBinding>> cachedBindings)
        {
            var foundBindings = new List<ButtonConfiguration>();

            lock (syncRoot)
            {
                if (cachedBindings.TryGetValue(id, out var bindings))
                {
                    foreach (var binding in bindings)
                    {
                        var buttonConfig = cachedButtonConfigurations.FirstOrDefault(c => c.Id == binding.ButtonConfigurationId);
                        if (buttonConfig != null)
                        {
                            foundBindings.Add(buttonConfig);
                        }
                    }
                }
            }

            if (!foundBindings.Any())
            {
                Log.Debug("No buttons found for {0}", id);
            }

            return foundBindings;
        }

        /// <summary>
        /// Replacement removes the old object and appends the update's Button, so that id moves to
        /// the end of the list. Its state becomes whatever the new object carries.
        /// </summary>
        private void AddOrReplaceButtonConfiguration(ButtonConfigurationUpdate newButtonConfigurationUpdate)
        {
            lock (syncRoot)
            {
                ButtonConfiguration buttonConfig =
                    cachedButtonConfigurations.FirstOrDefault(c => c.Id == newButtonConfigurationUpdate.ButtonId);
                if (buttonConfig == null)
                {
                    Log.Info(
                        "ButtonConfiguration with id {0} not found in cache.",
                        newButtonConfigurationUpdate.ButtonId);
                    cachedButtonConfigurations.Add(newButtonConfigurationUpdate.Button);
                }
                else
                {
                    cachedButtonConfigurations.Remove(buttonConfig);
                    cachedButtonConfigurations.Add(newButtonConfigurationUpdate.Button);
                }
            }
        }

        /// <summary>
        /// A missing id is logged at info level and ignored.
        /// </summary>
        private void RemoveButtonConfiguration(int buttonConfigurationId)
        {
            lock (syncRoot)
            {
                var buttonConfiguration = cachedButtonConfigurations.FirstOrDefault(config => config.Id == buttonConfigurationId);
                if (buttonConfiguration == null)
                {
                    Log.Info("Could not remove ButtonConfiguration because it could not be found.");
                    return;
                }

                cachedButtonConfigurations.Remove(buttonConfiguration);
            }
        }

        /// <summary>
        /// Removes only the first binding on that camera or map with the given configuration id. A
        /// list emptied this way stays in the dictionary as an empty entry.
        /// </summary>
        private void RemoveCachedButtonBinding(int id, int buttonConfigurationId, ConcurrentDictionary<int, IList<ButtonBinding>> cachedBindings)
        {
            lock (syncRoot)
            {
                if (!cachedBindings.TryGetValue(id, out var bindings))
                {
                    Log.Debug("No bindings found for {0}", id);
                    return;
                }

                var cachedBinding = bindings.FirstOrDefault(b => b.ButtonConfigurationId == buttonConfigurationId);
                if (cachedBinding == null)
                {
                    // A missing binding is logged as an error but does not throw.
                    Log.Error(
                        "ButtonBinding has no config with id {0} bound to {1}.", buttonConfigurationId, id);
                    return;
                }

                bindings.Remove(cachedBinding);
            }
        }

        private void AddCameraButtonBindings(IReadOnlyList<ButtonConfiguration> buttonConfigurations,
            IEnumerable<ButtonCameraBinding> buttonCameraBindings)
        {
            // Order by bindings order to maintain the order of bindings in the cache
            foreach (var cameraBinding in buttonCameraBindings.OrderBy(b => b.Order).ToList())
            {
                // The configuration is looked up in the incoming list, not the cache. A binding
                // whose configuration is absent there is logged and skipped entirely.
                var buttonConfiguration = buttonConfigurations.FirstOrDefault(c => c.Id == cameraBinding.ButtonConfigurationId);
                if (buttonConfiguration == null)
                {
                    Log.Warn(
                        "No configuration with id {0} found.",
                        cameraBinding.ButtonConfigurationId);
                    continue;
                }

                // Add cached bindings and add to list
                if (cachedCameraButtonBindings.TryGetValue(cameraBinding.CameraId, out var bindings))
                {
                    bindings.Add(cameraBinding);
                }
                else
                {
                    bindings = new List<ButtonBinding>
                    {
                        cameraBinding
                    };
                    // New camera ids get a fresh one-element list; later bindings for the same
                    // camera append to it.
                    cachedCameraButtonBindings.TryAdd(cameraBinding.CameraId, bindings);
                }

                // Add button config to collection
                if (cachedButtonConfigurations.Any(c => c.Id == cameraBinding.ButtonConfigurationId))
                {
                    Log.Info(
                        "Configuration with id {0} already added.",
                        cameraBinding.ButtonConfigurationId);
                }
                else
                {
                    cachedButtonConfigurations.Add(buttonConfiguration);
                }
            }
        }

        private void AddMapButtonBindings(IReadOnlyList<ButtonConfiguration> buttonConfigurations,
            IEnumerable<ButtonMapBinding> buttonMapBindings)
        {
            // Unlike camera bindings, map bindings are not sorted by Order; they keep the order in
            // which they arrive.
            foreach (var mapBinding in buttonMapBindings)
            {
                var buttonConfiguration = buttonConfigurations.FirstOrDefault(c => c.Id == mapBinding.ButtonConfigurationId);
                if (buttonConfiguration == null)
                {
                    Log.Warn(
                        "No configuration with id {0} found.",
                        mapBinding.ButtonConfigurationId);
                    continue;
                }

                // Add cached bindings and add to list
                if (cachedMapButtonBindings.TryGetValue(mapBinding.MapId, out var bindings))
                {
                    bindings.Add(mapBinding);
                }
                else
                {
                    bindings = new List<ButtonBinding>
                    {
                        mapBinding
                    };
                    cachedMapButtonBindings.TryAdd(mapBinding.MapId, bindings);
                }

                // Add button config to collection
                if (cachedButtonConfigurations.Any(c => c.Id == mapBinding.ButtonConfigurationId))
                {
                    Log.Info(
                        "Configuration with id {0} already added.",
                        mapBinding.ButtonConfigurationId);
                }
                else
                {
                    cachedButtonConfigurations.Add(buttonConfiguration);
                }
            }
        }

        /// <summary>
        /// Adds only the binding, with no duplicate check. GetButtons returns its configuration
        /// only if that configuration is already cached or arrives through a configuration update.
        /// </summary>
        private void AddCameraAssociation(ButtonCameraBinding cameraBinding)
        {
            lock (syncRoot)
            {
                // The first binding for a camera creates its list; later ones append under the
                // same lock.
                if (!cachedCameraButtonBindings.TryGetValue(cameraBinding.CameraId, out var cameraBindings))
                {
                    cameraBindings = new List<ButtonBinding>
                                         {
                                             cameraBinding
                                         };
                    cachedCameraButtonBindings.TryAdd(cameraBinding.CameraId, cameraBindings);
                    return;
                }

                cameraBindings.Add(cameraBinding);
            }
        }

        private void AddMapAssociation(ButtonMapBinding mapBinding)
        {
            lock (syncRoot)
            {
                // Same create-or-append pattern as AddCameraAssociation, keyed by map id.
                if (!cachedMapButtonBindings.TryGetValue(mapBinding.MapId, out var mapBindings))
                {
                    mapBindings = new List<ButtonBinding>
                                         {
                                             mapBinding
                                         };
                    cachedMapButtonBindings.TryAdd(mapBinding.MapId, mapBindings);
                    return;
                }

                mapBindings.Add(mapBinding);
            }
        }

        private void OnBindingChanged(object sender, ButtonBindingChangedEventArgs e)
        {
            // Each cache serves one server, so events for other servers are dropped before any
            // locking.
            if (e.ServerId != serverId)
            {
                return;
            }

            lock (syncRoot)
            {
                // Unknown is only logged; Add and Delete are routed by the binding's runtime type.
                switch (e.Update.Action)
                {
                    case BindingAction.Add:
                        AddToCache(e.Update);
                        break;
                    case BindingAction.Delete:
                        RemoveFromCache(e.Update);
                        break;
                    case BindingAction.Unknown:
                        Log.Error(
                            "Button configuration update with Unknown BindingAction for {0}.",
                            e.Update.Binding.ButtonConfigurationId);
                        break;
                }
            }
        }

        private void OnStateChanged(object sender, ButtonStateChangedEventArgs e)
        {
            if (e.ServerId != serverId)
            {
                return;
            }

            // SetState takes syncRoot again, which is allowed because the lock is reentrant.
            lock (syncRoot)
            {
                SetState(e.Update.ButtonId, e.Update.NewState);
            }
        }

        private void OnConfigurationChanged(object sender, ButtonConfigurationChangedEventArgs e)
        {
            if (e.ServerId != serverId)
            {
                return;
            }

            lock (syncRoot)
            {
                // Removed, Added and Updated are handled by UpdateButtonConfiguration; any other
                // action throws out of this handler.
                UpdateButtonConfiguration(e.Update);
            }
        }

        /// <summary>
        /// The camera type is checked first, then map. Any other binding type throws
        /// InvalidOperationException, which propagates out of OnBindingChanged.
        /// </summary>
        private void RemoveFromCache(BindingUpdate bindingUpdate)
        {
            // Handle binding for camera
            if (bindingUpdate.Binding is ButtonCameraBinding)
            {
                var buttonBinding = bindingUpdate.Binding as ButtonCameraBinding;
                RemoveButtonBinding(buttonBinding!.CameraId, buttonBinding.ButtonConfigurationId, BindingType.Camera);
                return;
            }

            // Handle binding for map
            if (bindingUpdate.Binding is ButtonMapBinding)
            {
                var mapBinding = bindingUpdate.Binding as ButtonMapBinding;
                RemoveButtonBinding(mapBinding!.MapId, mapBinding.ButtonConfigurationId, BindingType.Map);
                return;
            }

            throw new InvalidOperationException("BindingUpdate of unknown type.");
        }

        /// <summary>
        /// Dispatches on the same runtime type checks as RemoveFromCache and stores only the
        /// binding, not its configuration.
        /// </summary>
        private void AddToCache(BindingUpdate bindingUpdate)
        {
            // Handle binding for camera
            if (bindingUpdate.Binding is ButtonCameraBinding)
            {
                AddButtonAssociation(bindingUpdate.Binding, BindingType.Camera);
                return;
            }

            // Handle binding for map
            if (bindingUpdate.Binding is ButtonMapBinding)
            {
                AddButtonAssociation(bindingUpdate.Binding, BindingType.Map);
                return;
            }

            throw new InvalidOperationException("BindingUpdate of unknown type.");
        }

        /// <summary>
        /// Takes no lock itself; ExecuteFlushTaskAsync wraps it in syncRoot.
        /// </summary>
        private void ClearCache()
        {
            cachedCameraButtonBindings.Clear();
            cachedMapButtonBindings.Clear();
            cachedButtonConfigurations.Clear();
        }

        /// <summary>
        /// Only a transition to Connected for this server re-runs the subscription. Other states
        /// leave the handlers attached, and no reload is triggered here.
        /// </summary>
        private void OnConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.NewConnectionState == ServerConnectionState.Connected && e.ServerId == serverId)
            {
                InternalStartUpdating();
            }
        }
    }
}
