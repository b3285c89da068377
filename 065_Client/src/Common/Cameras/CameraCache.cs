/*
 * Keeps the cameras of one server, or of the whole system, in a bindable list and in a dictionary
 * keyed by camera id, and refreshes them from the camera facade. A flush task fetches camera infos
 * and the ids of existing cameras the user cannot access, converts them to models and passes them
 * to Update, which compares them with the current list and raises added, changed and deleted
 * events. Between flushes, the message subscriptions made in InternalStartUpdating patch
 * recording, network and maintenance state of single cameras on the dispatcher. The list and the
 * dictionary are always changed together so that FindById and List agree.
 */
#define CODE_ANALYSIS

namespace Client.Common.Cameras
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Recording;
    using CA.Core.FeatureToggling;
    using CA.Core.Localization;

    /// <summary>
    /// A cache for cameras
    /// </summary>
    public class CameraCache : BaseCache, ICameraCache
    {
        #region Dependency Properties

        /// <summary>
        /// Backs List as a dependency property owned by CameraCache, so the collection can be bound
        /// from WPF and is read and written through GetValue and SetValue.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This can probably be suppressed safely - not much we can do about it. WPF works this way.")]
        public static readonly DependencyProperty ListProperty =
            DependencyProperty.Register("List", typeof(ObservableCameraCollection), typeof(CameraCache));

        #endregion

        /// <summary>
        /// Index that mirrors List for lookups by CameraId; AddCameras, RemoveCamera and
        /// ClearCameras update it in step with List.
        /// </summary>
        private readonly Dictionary<CameraId, CameraModel> cameraDictionary;
        private readonly ILog log = Log.Create();

        private readonly IEventMessenger eventMessenger;
        private readonly ICameraFacade cameraFacade;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly IPreferredLanguageService preferredLanguageService;
        /// <summary>
        /// The server this cache serves; together with the SystemServer development feature,
        /// ServerId.CurrentOrBroadcast switches the cache to system-wide queries and makes
        /// SameServer accept events from any server.
        /// </summary>
        private readonly ServerId serverId;
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Represents the method that will handle the <see cref="FlushPerformed" />
        /// </summary>
        public event EventHandler<EventArgs> FlushPerformed;

        /// <summary>
        /// Represents the method that will handle the <see cref="CamerasAdded" />
        /// </summary>
        public event EventHandler<CamerasAddedEventArgs> CamerasAdded;

        /// <summary>
        /// Represents the method that will handle the <see cref="CamerasChanged" />
        /// </summary>
        public event EventHandler<CamerasChangedEventArgs> CamerasChanged;

        /// <summary>
        /// Represents the method that will handle the <see cref="CameraDeleted" />
        /// </summary>
        public event EventHandler<CamerasDeletedEventArgs> CameraDeleted;

        /// <summary>
        /// Represents the method that will handle the <see cref="RecordingStateChanged" />
        /// </summary>
        public event EventHandler<RecordingStateChangedEventArgs> RecordingStateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraCache"/> class.
        /// </summary>
        /// <param name="eventMessenger">The eventMessenger to use.</param>
        /// <param name="cameraFacade">The cameraFacade.</param>
        /// <param name="developmentFeatures">The dev features for local versions.</param>
        /// <param name="preferredLanguageService">The language service.</param>
        /// <param name="serverId">The server id for the current server.</param>
        /// <param name="serverInformationService">Information about the server.</param>
        public CameraCache(
            IEventMessenger eventMessenger,
            ICameraFacade cameraFacade,
            IDevelopmentFeatures developmentFeatures,
            IPreferredLanguageService preferredLanguageService,
            ServerId serverId,
            IServerInformationService serverInformationService)
        {
            this.eventMessenger = eventMessenger;
            this.cameraFacade = cameraFacade;
            this.developmentFeatures = developmentFeatures;
            this.preferredLanguageService = preferredLanguageService;
            this.serverId = serverId;
            this.serverInformationService = serverInformationService;
            // Both stores start empty, so FindById and FindByIndex return null until the first
            // flush adds cameras.
            this.List = new ObservableCameraCollection();
            this.cameraDictionary = new Dictionary<CameraId, CameraModel>();
        }

        /// <summary>
        /// Sets or gets the collection of cameras
        /// </summary>
        public ObservableCameraCollection List
        {
            get { return (ObservableCameraCollection)this.GetValue(ListProperty); }
            private set { this.SetValue(ListProperty, value); }
        }

        /// <summary>
        /// Gets the available cameras in this collection.
        /// </summary>
        public CollectionView AccessibleCameras
        {
            get
            {
                // Copies List into a new list on every get, so the returned view is a snapshot:
                // cameras added or removed later do not show up in it, and each access builds a
                // fresh view.
                var collectionCopy = new List<CameraModel>(this.List);
                var collectionView = new ListCollectionView(collectionCopy);

                // Hides null entries and cameras whose UserPrivileges.HasAccess is false; the copy
                // itself still holds them.
                collectionView.Filter = o =>
                {
                    var model = (CameraModel)o;
                    if (model == null)
                    {
                        return false;
                    }

                    if (!model.UserPrivileges.HasAccess)
                    {
                        return false;
                    }

                    return true;
                };

                return collectionView;
            }
        }

        /// <summary>
        /// Gets the logger for this class.
        /// </summary>
        protected override ILog Logger
        {
            get
            {
                return this.log;
            }
        }

        /// <summary>
        /// Gets a <see cref="CameraModel"/> by its id.
        /// </summary>
        /// <param name="id">The <see cref="CameraModel.Id"/> of the camera.</param>
        /// <returns>A <see cref="CameraModel"/> with the matching id.</returns>
        public CameraModel FindById(CameraId id)
        {
            // Returns null when List is empty even if the dictionary still held the id; otherwise
            // the lookup is a dictionary hit rather than a scan of the list.
            if (this.List.Any() && this.cameraDictionary.ContainsKey(id))
            {
                return this.cameraDictionary[id];
            }

            return null;
        }

        /// <summary>
        /// Gets a <see cref="CameraModel"/> by its index.
        /// </summary>
        /// <param name="index">The <see cref="CameraModel.Index"/> of the camera.</param>
        /// <returns>A <see cref="CameraModel"/> with the matching index.</returns>
        public CameraModel FindByIndex(int index)
        {
            // Linear scan of List that returns the first camera whose Index equals index, or null
            // when none matches or the list is empty.
            if (this.List.Any())
            {
                return this.List.FirstOrDefault(item => item.Index == index);
            }

            return null;
        }

        /// <summary>
        /// Clears the loaded data.
        /// </summary>
        public override void Clear()
        {
            this.Logger.Info("Clear");
            // Empties List and the dictionary together; no deleted events are raised here.
            this.ClearCameras();
        }

        /// <summary>
        /// Merges a freshly fetched camera list into the cache. Example: cached {A, B}, new list
        /// {B2, C} where B2 has B's CameraId: B is updated from B2 and reported as changed, C is
        /// added, and A, left unmatched, is removed. Events follow only after all list changes, in
        /// the order added, changed, deleted.
        /// </summary>
        internal void Update(IList<CameraModel> newCameraList, IEnumerable<int> camerasWithNoAccess)
        {
            var oldCams = new List<CameraModel>(this.List);
            var addedCameras = new List<CameraModel>();
            var changedCameras = new List<CameraModel>();
            var removedCameras = new List<CameraModel>();

            foreach (var newCameraDO in newCameraList)
            {
                // Cameras are matched by CameraId equality, with a linear search of the remaining
                // old cameras for each new one.
                var match = oldCams.FirstOrDefault(camera => CompareCameraDOs(camera, newCameraDO));

                if (match != null)
                {
                    // The existing model instance is kept and updated from the new one, so
                    // anything holding a reference to it keeps seeing current data.
                    match.Update(newCameraDO, true);
                    // Taking the match out of oldCams means that whatever is left after the loop
                    // is exactly the set of cameras absent from the new list.
                    oldCams.Remove(match);
                    changedCameras.Add(match);
                }
                else
                {
                    addedCameras.Add(newCameraDO);
                }
            }

            // New cameras are added in one batch before removals; the new CameraModel instances
            // from the list are the ones stored.
            this.AddCameras(addedCameras);

            foreach (var removedCamera in oldCams)
            {
                this.RemoveCamera(removedCamera);
                removedCameras.Add(removedCamera);
            }

            // Each event is raised only when its list is non-empty, so a flush with no differences
            // raises none of these three events.
            if (addedCameras.Any())
            {
                this.OnCamerasAdded(new CamerasAddedEventArgs(addedCameras));
            }

            if (changedCameras.Any())
            {
                this.OnCamerasChanged(new CamerasChangedEventArgs(changedCameras));
            }

            if (removedCameras.Any())
            {
                this.OnCamerasDeleted(new CamerasDeletedEventArgs(removedCameras, true));
            }

            foreach (var camera in removedCameras)
            {
                // Runs after the deleted event, telling each removed camera whether its id still
                // exists on the server without access for this user, as reported by the flush.
                camera.CameraWasRemoved(camerasWithNoAccess.Contains(camera.Id.Value));
            }
        }

        /// <summary>
        /// Begins responding to events, if this cache is designed to update itself
        /// automatically.
        /// </summary>
        protected override void InternalStartUpdating()
        {
            this.Logger.Info("StartUpdating");

            // Each subscription carries a filter that lets through only messages for this cache's
            // server, as decided by SameServer.
            this.eventMessenger.Subscribe<CameraFlushRequiredEventArgs>(
                this.HandleFlushRequired, 
                e => SameServer(e.ServerId, this.serverId));

            this.eventMessenger.Subscribe<RecordingStatesEventArgs>(
                this.OnRecordingStatesChanged,
                e => SameServer(e.ServerId, this.serverId));

            this.eventMessenger.Subscribe<CameraNetworkStatusEventArgs>(
            this.OnCameraNetworkStatusChanged,
            e => SameServer(e.ServerId, this.serverId));

            this.eventMessenger.Subscribe<MaintenanceEventArgs>(
            this.OnCameraMaintenanceStatusChanged,
            e => SameServer(e.ServerId, this.serverId));
        }

        /// <summary>
        /// Stops updating all data.
        /// </summary>
        protected override void InternalStopUpdating()
        {
            this.Logger.Info("StopUpdating");

            // Removes the same four handlers that InternalStartUpdating subscribed, so the two
            // must be kept in step when a subscription is added.
            this.eventMessenger.Unsubscribe<CameraFlushRequiredEventArgs>(this.HandleFlushRequired);
            this.eventMessenger.Unsubscribe<RecordingStatesEventArgs>(this.OnRecordingStatesChanged);
            this.eventMessenger.Unsubscribe<CameraNetworkStatusEventArgs>(this.OnCameraNetworkStatusChanged);
            this.eventMessenger.Unsubscribe<MaintenanceEventArgs>(this.OnCameraMaintenanceStatusChanged);
        }

        protected override async Task ExecuteFlushTaskAsync(CancellationToken ct)
        {
            this.Logger.Debug("ExecuteFlushTaskAsync");

            // The preferred language is passed to the facade, so camera infos come back localized
            // for it where the server supports that.
            var locale = this.preferredLanguageService.TryGetPreferredLanguage();
            // With the SystemServer feature on and serverId equal to ServerId.CurrentOrBroadcast,
            // cameras of the whole system are fetched; in any other case only those of serverId.
            var allCameraInfos = this.developmentFeatures.SystemServer && this.serverId == ServerId.CurrentOrBroadcast
                ? await this.cameraFacade.GetAllCameraInfosInSystemAsync(locale)
                : await this.cameraFacade.GetAllCameraInfosAsync(this.serverId, locale);

            // The no-access ids are fetched with the same system-or-server choice, so they match
            // the camera list they are later checked against.
            var existingCamerasWithNoAccess = this.developmentFeatures.SystemServer && this.serverId == ServerId.CurrentOrBroadcast
                ? await this.cameraFacade.GetExistingCamerasWithNoAccessInSystemAsync()
                : await this.cameraFacade.GetExistingCamerasWithNoAccessAsync(this.serverId);

            // Null entries from the facade are dropped before conversion to models.
            var cameraDtoList = allCameraInfos
                .Where(camera => camera != null)
                .ToList();

            var newCameraList = new List<CameraModel>();
            newCameraList.AddRange(DtoDOConverter.ConvertToCameraDOList(cameraDtoList));

            var serverInformation = this.serverInformationService.TryGetServerInformation(this.serverId);
            // When no server information is available, IsOnRemoteAccessServer is left as the
            // converter set it.
            if (serverInformation != null)
            {
                // Add some extra info
                foreach (var cameraModel in newCameraList)
                {
                    cameraModel.Device.IsOnRemoteAccessServer = serverInformation.IsRemoteAccessServer;
                }
            }

            // Update performs the diff against the cached list and raises the resulting events.
            this.Update(newCameraList, existingCamerasWithNoAccess);
        }

        protected override void ClearVersionNumbers()
        {
            // Marks every cached model with version -1.
            foreach (var model in this.List)
            {
                model.Version = -1;
            }
        }

        protected override void PerformPostFlushOperations()
        {
            // Raises FlushPerformed once the base flush completes; CamerasChangedService listens
            // for it to notify its subscribers.
            this.OnFlushPerformed(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="CamerasAdded" /> event
        /// </summary>
        /// <param name="e">Any arguments for the event</param>
        protected virtual void OnCamerasAdded(CamerasAddedEventArgs e)
        {
            this.RaiseEvent(this.CamerasAdded, e);
        }

        /// <summary>
        /// Raises the <see cref="CamerasChanged" /> event
        /// </summary>
        /// <param name="e">Any arguments for the event</param>
        protected virtual void OnCamerasChanged(CamerasChangedEventArgs e)
        {
            this.RaiseEvent(this.CamerasChanged, e);
        }

        /// <summary>
        /// Raises the <see cref="CameraDeleted" /> event
        /// </summary>
        /// <param name="e">Any arguments for the event</param>
        protected virtual void OnCamerasDeleted(CamerasDeletedEventArgs e)
        {
            this.RaiseEvent(this.CameraDeleted, e);
        }

        /// <summary>
        /// Raises the <see cref="FlushPerformed" /> event
        /// </summary>
        /// <param name="e">Any arguments for the event</param>
        protected virtual void OnFlushPerformed(EventArgs e)
        {
            this.RaiseEvent(this.FlushPerformed, e);
        }

        private bool SameServer(Guid eventServerId, ServerId id)
        {
            // Example: with SystemServer on and id equal to ServerId.CurrentOrBroadcast, an event
            // from any server is accepted; otherwise the event's server Guid must equal id.
            if (this.developmentFeatures.SystemServer && id == ServerId.CurrentOrBroadcast)
            {
                return true;
            }

            return eventServerId == id;
        }

        private void AddCameras(IEnumerable<CameraModel> cameras)
        {
            // Dictionary.Add throws if the id is already present, so only cameras not yet cached
            // may be passed here.
            foreach (var camera in cameras)
            {
                this.cameraDictionary.Add(new CameraId(camera), camera);
            }

            this.List.AddRange(cameras);
        }

        private void HandleFlushRequired(CameraFlushRequiredEventArgs e)
        {
            this.RequestFlush();
        }

        private void RemoveCamera(CameraModel camera)
        {
            // Removes the camera from the dictionary by its CameraId and from List by reference.
            this.cameraDictionary.Remove(new CameraId(camera));
            this.List.Remove(camera);
        }

        private void ClearCameras()
        {
            this.List.Clear();
            this.cameraDictionary.Clear();
        }

        private static bool CompareCameraDOs(CameraModel first, CameraModel second)
        {
            // Two models are the same camera when their CameraIds compare equal, whatever their
            // other fields hold.
            var firstCameraId = new CameraId(first);
            var secondCameraId = new CameraId(second);
            return firstCameraId == secondCameraId;
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
            where T : EventArgs
        {
            // Does nothing when no handler is attached; the cache is always passed as sender.
            eventHandler?.Invoke(this, eventArgs);
        }

        private void OnRecordingStatesChanged(RecordingStatesEventArgs e)
        {
            // Queued on the cache's dispatcher, so the handler returns at once and the lookup and
            // model changes run on the dispatcher thread alongside List and its bindings.
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                var cameraId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));
                var camera = this.FindById(cameraId);
                // Messages for cameras not in the cache are ignored.
                if (camera != null)
                {
                    camera.RecordingStates.ContinuousRecordingState = e.RecordingStates.ContinuousRecordingState;
                    camera.RecordingStates.MotionRecordingState = e.RecordingStates.MotionRecordingState;
                    camera.RecordingStates.ManualRecordingState = e.RecordingStates.ManualRecordingState;

                    // Only RecordingStateChanged is raised, not CamerasChanged, so
                    // CamerasChangedService subscribers are not notified of recording changes.
                    this.RaiseEvent(this.RecordingStateChanged, new RecordingStateChangedEventArgs(camera));
                }
            }));
        }

        private void OnCameraNetworkStatusChanged(CameraNetworkStatusEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                var cameraId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));
                var camera = this.FindById(cameraId);
                if (camera != null)
                {
                    camera.Device.NetworkStatus = e.NetworkStatus;
                    // A network status change is reported through CamerasChanged with a one-camera
                    // list.
                    this.OnCamerasChanged(new CamerasChangedEventArgs(new List<CameraModel> { camera }));
                }
            }));
        }

        private void OnCameraMaintenanceStatusChanged(MaintenanceEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                var cameraId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));
                var camera = this.FindById(cameraId);
                if (camera != null)
                {
                    // Only the model is updated; no event is raised for a maintenance status
                    // change.
                    camera.Device.MaintenanceStatus = e.Status;
                }
            }));
        }
    }
}
