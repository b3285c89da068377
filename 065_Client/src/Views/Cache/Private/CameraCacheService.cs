/*
 * Keeps an in-memory, thread-safe map of camera models across connected servers and tells
 * listeners when cameras are added, changed or deleted. Server add, connection and flush-request
 * notifications start a background flush per server. The flush fetches the server's camera list
 * and diffs it against the cached models in Update, which raises the events. Push notifications
 * for recording, network and maintenance state change cached models in place. Cameras of a removed
 * server are held aside so a later re-add of that server can restore them before its flush
 * completes.
 */
namespace Client.Views.Cache.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Client.Common;
    using Client.Common.Cameras;
    using Client.Common.Cameras.Data;
    using Client.LiveView.Views.Process;
    using CA.Core.FeatureToggling;
    using CA.Core.Localization;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Recording;

    [SingleInstance]
    internal class CameraCacheService : ICameraCacheService
    {
        private readonly ICameraFacade cameraFacade;
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Live cache keyed by camera id; its lock also guards removedCameraDictionary and
        /// isCleared.
        /// </summary>
        private readonly Dictionary<CameraId, CameraModel> cameraDictionary = new Dictionary<CameraId, CameraModel>();
        /// <summary>
        /// Cameras taken out by OnServerRemoved, kept so OnServerAdded can put them back for the
        /// same server.
        /// </summary>
        private readonly Dictionary<CameraId, CameraModel> removedCameraDictionary = new Dictionary<CameraId, CameraModel>();
        /// <summary>
        /// Servers with a flush running; this list's lock also guards flushAgain.
        /// </summary>
        private readonly IList<ServerId> flushInProgress = new List<ServerId>();
        /// <summary>
        /// Servers that got another flush request while one was running; each id appears at most
        /// once, so repeated requests collapse.
        /// </summary>
        private readonly IList<ServerId> flushAgain = new List<ServerId>();
        /// <summary>
        /// Per server, whether a complete list has arrived since the server was added; a missing
        /// key counts as not flushed.
        /// </summary>
        private readonly IDictionary<ServerId, bool> isFlushedDictionary = new Dictionary<ServerId, bool>();

        private readonly IDevelopmentFeatures developmentFeatures;

        private readonly IPreferredLanguageService preferredLanguageService;
        private readonly IEventMessenger eventMessenger;
        private bool isCleared;

        public CameraCacheService(ICameraFacade cameraFacade, IServerInformationService serverInformationService, IDevelopmentFeatures developmentFeatures, IPreferredLanguageService preferredLanguageService, IEventMessenger eventMessenger)
        {
            this.cameraFacade = cameraFacade;
            this.serverInformationService = serverInformationService;
            this.developmentFeatures = developmentFeatures;

            this.preferredLanguageService = preferredLanguageService;
            this.eventMessenger = eventMessenger;
        }

        public event EventHandler<FlushPerformedEventArgs> FlushPerformed;

        public event EventHandler<CamerasAddedEventArgs> CamerasAdded;

        public event EventHandler<CamerasChangedEventArgs> CamerasChanged;

        public event EventHandler<CamerasDeletedEventArgs> CameraDeleted;

        public event EventHandler<RecordingStateChangedEventArgs> RecordingStateChanged;

        /// <summary>
        /// Filters the snapshot from CameraList, so callers can enumerate it without holding the
        /// cache lock.
        /// </summary>
        public IEnumerable<CameraModel> AccessibleCameras
        {
            get
            {
                return this.CameraList.Where(camera => camera != null && camera.UserPrivileges.HasAccess);
            }
        }

        /// <summary>
        /// Copies the values under the lock, so later cache changes don't affect an enumeration in
        /// progress.
        /// </summary>
        public IEnumerable<CameraModel> CameraList
        {
            get
            {
                lock (this.cameraDictionary)
                {
                    return this.cameraDictionary.Values.ToList();
                }
            }
        }

        /// <summary>
        /// True as soon as any one server has been flushed, e.g. {A: false, B: true} gives true;
        /// use IsFlushedOnServer for a single server.
        /// </summary>
        public bool IsFlushed
        {
            get
            {
                lock (this.isFlushedDictionary)
                {
                    return this.isFlushedDictionary.Any(p => p.Value);
                }
            }
        }

        public bool IsFlushedOnServer(ServerId serverId)
        {
            lock (this.isFlushedDictionary)
            {
                return this.isFlushedDictionary.ContainsKey(serverId) && this.isFlushedDictionary[serverId];
            }
        }

        /// <summary>
        /// Sets isCleared, so OnServerRemoved stops saving cameras for restore until the next
        /// OnServerAdded resets the flag. It also drops the cameras already saved; the live cache
        /// is left as it is.
        /// </summary>
        public void Clear()
        {
            lock (this.cameraDictionary)
            {
                this.isCleared = true;
                this.removedCameraDictionary.Clear();
            }
        }

        /// <summary>
        /// When the NewClientStructure feature is off, no handler is attached, so nothing in this
        /// class triggers a flush. Stop must then also skip, which it does by checking the same
        /// flag.
        /// </summary>
        public void Start()
        {
            if (!this.developmentFeatures.NewClientStructure)
            {
                return;
            }

            this.eventMessenger.Subscribe<CameraFlushRequiredEventArgs>(this.HandleFlushRequired);
            this.eventMessenger.Subscribe<RecordingStatesEventArgs>(this.OnRecordingStatesChanged);
            this.eventMessenger.Subscribe<CameraNetworkStatusEventArgs>(this.OnCameraNetworkStatusChanged);
            this.eventMessenger.Subscribe<MaintenanceEventArgs>(this.OnCameraMaintenanceStatusChanged);
            this.serverInformationService.ServerRemoved += this.OnServerRemoved;
            this.serverInformationService.ServerAdded += this.OnServerAdded;
            this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;
            Log.Info("Started aggregated camera cache");
        }

        public void Stop()
        {
            if (!this.developmentFeatures.NewClientStructure)
            {
                return;
            }

            this.eventMessenger.Unsubscribe<CameraFlushRequiredEventArgs>(this.HandleFlushRequired);
            this.eventMessenger.Unsubscribe<RecordingStatesEventArgs>(this.OnRecordingStatesChanged);
            this.eventMessenger.Unsubscribe<CameraNetworkStatusEventArgs>(this.OnCameraNetworkStatusChanged);
            this.eventMessenger.Unsubscribe<MaintenanceEventArgs>(this.OnCameraMaintenanceStatusChanged);
            this.serverInformationService.ServerRemoved -= this.OnServerRemoved;
            this.serverInformationService.ServerAdded -= this.OnServerAdded;
            this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;
            Log.Info("Stopped aggregated camera cache");
        }

        /// <summary>
        /// Returns null for an unknown id rather than throwing.
        /// </summary>
        public CameraModel FindById(CameraId id)
        {
            lock (this.cameraDictionary)
            {
                if (!this.cameraDictionary.ContainsKey(id))
                {
                    return null;
                }

                return this.cameraDictionary[id];
            }
        }

        /// <summary>
        /// Diffs one server's fresh list against its cached models. The server's models are copied
        /// under the lock, matched outside it, and the additions and removals are applied under a
        /// second lock. Events fire only after the lock is released. Example: cached {1, 2, 3}, new
        /// {2, 3, 4}: 2 and 3 are updated in place, 4 is added, and 1 is left in existingCameras
        /// and removed.
        /// </summary>
        internal void Update(ServerId serverId, IList<CameraModel> newCameraList, IEnumerable<int> camerasWithNoAccess)
        {
            List<CameraModel> existingCameras;
            lock (this.cameraDictionary)
            {
                existingCameras = this.cameraDictionary.Values.Where(c => c.ServerId == serverId).ToList();
            }

            var cameraAdded = new List<CameraModel>();
            var cameraUpdated = new List<CameraModel>();
            var cameraRemoved = new List<CameraModel>();

            foreach (var newCamera in newCameraList)
            {
                var existingCamera = existingCameras.FirstOrDefault(c => new CameraId(c) == new CameraId(newCamera));

                // A matched model is updated in place and kept, so references held by listeners
                // stay valid. Removing it from existingCameras leaves only the cameras missing
                // from the new list.
                if (existingCamera != null)
                {
                    existingCamera.Update(newCamera, true);
                    existingCameras.Remove(existingCamera);
                    cameraUpdated.Add(existingCamera);
                }
                else
                {
                    cameraAdded.Add(newCamera);
                }
            }

            lock (this.cameraDictionary)
            {
                foreach (var camera in cameraAdded)
                {
                    // The indexer replaces an entry with the same CameraId, for example one the
                    // new list holds twice or one inserted concurrently between the two locks.
                    this.cameraDictionary[new CameraId(camera)] = camera;
                }
                foreach (var camera in existingCameras)
                {
                    this.cameraDictionary.Remove(new CameraId(camera));
                    cameraRemoved.Add(camera);
                }
            }

            if (cameraAdded.Any())
            {
                this.CamerasAdded?.Invoke(this, new CamerasAddedEventArgs(cameraAdded));
            }

            if (cameraUpdated.Any())
            {
                this.CamerasChanged?.Invoke(this, new CamerasChangedEventArgs(cameraUpdated));
            }
            
            if (cameraRemoved.Any())
            {
                this.CameraDeleted?.Invoke(this, new CamerasDeletedEventArgs(cameraRemoved));
            }

            // Each removed model is told whether its id is in camerasWithNoAccess, which separates
            // a camera the user lost access to from one that no longer exists.
            foreach (var camera in cameraRemoved)
            {
                camera.CameraWasRemoved(camerasWithNoAccess.Contains(camera.Id.Value));
            }
        }

        /// <summary>
        /// Runs the flush through LongRunningTask; callers only attach FailOnFaulted and don't
        /// await it.
        /// </summary>
        private Task FlushAsync(ServerId serverId)
        {
            return LongRunningTask.Run(() => this.FlushInternalAsync(serverId));
        }

        /// <summary>
        /// The in-progress check and the add happen under one lock, so at most one flush per server
        /// runs at a time. A request that arrives meanwhile is recorded in flushAgain instead of
        /// starting a second concurrent fetch.
        /// </summary>
        private async Task FlushInternalAsync(ServerId serverId)
        {
            lock (this.flushInProgress)
            {
                if (this.flushInProgress.Contains(serverId))
                {
                    if (!this.flushAgain.Contains(serverId))
                    {
                        this.flushAgain.Add(serverId);
                    }
                    return;
                }
                this.flushInProgress.Add(serverId);
            }

            Log.Info("Flushing camera cache for server:{0}", serverId);

            try
            {
                var locale = this.preferredLanguageService.TryGetPreferredLanguage();
                // With the SystemServer feature on, the system server id uses the system-wide
                // queries; every other id queries only that server.
                var allCameraInfos = this.developmentFeatures.SystemServer && serverId == ServerId.SystemServer ? await this.cameraFacade.GetAllCameraInfosInSystemAsync(locale) : await this.cameraFacade.GetAllCameraInfosAsync((ServerIdDto)serverId, locale);
                var camerasWithNoAccess = this.developmentFeatures.SystemServer && serverId == ServerId.SystemServer ? await this.cameraFacade.GetExistingCamerasWithNoAccessInSystemAsync() : await this.cameraFacade.GetExistingCamerasWithNoAccessAsync((ServerIdDto)serverId);

                // Null entries are dropped before conversion, so the converter and Update only see
                // real camera infos.
                var cameraInfoList = allCameraInfos.Where(camera => camera != null).ToList();

                var newCameraList = new List<CameraModel>();
                newCameraList.AddRange(Client.Common.Cameras.DtoDOConverter.ConvertToCameraDOList(cameraInfoList));

                var serverInformation = this.serverInformationService.TryGetServerInformation(serverId);
                // The remote-access flag is copied only when the server's information is
                // available; otherwise the converted models keep whatever value the converter gave
                // them.
                if (serverInformation != null)
                {
                    newCameraList.ForEach(camera => camera.Device.IsOnRemoteAccessServer = serverInformation.IsRemoteAccessServer);
                }

                this.Update(serverId, newCameraList, camerasWithNoAccess);

                lock (this.isFlushedDictionary)
                {
                    // keep track of whether or not we have received a full list from 
                    // a server so that we can handle loss of contact with servers
                    this.isFlushedDictionary[serverId] = true;
                }

                var eh = this.FlushPerformed;

                eh?.Invoke(this, new FlushPerformedEventArgs(serverId));
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Communication Exception occurred while performing a task, {0}", ex);
            }
            catch (DatabaseObjectVersionInvalidException)
            {
                this.ForceRefresh(serverId);
            }
            finally
            {
                lock (this.flushInProgress)
                {
                    this.flushInProgress.Remove(serverId);
                }
            }

            // After the in-progress entry is removed, any flush request that arrived during this
            // run was queued in flushAgain; running one more flush here picks up changes the
            // finished run may have missed. Several requests during one run collapse into a single
            // rerun. flushAgain is read under the flushInProgress lock, the one its entries are
            // added under.
            bool needFlush;
            lock (this.flushInProgress)
            {
                needFlush = this.flushAgain.Remove(serverId);
            }

            if (needFlush)
            {
                this.FlushAsync(serverId).FailOnFaulted();
            }
        }

        /// <summary>
        /// Sets the version of every cached camera of the server to -1 under the lock, then starts
        /// a new flush of that server.
        /// </summary>
        private void ForceRefresh(ServerId serverId)
        {
            lock (this.cameraDictionary)
            {
                foreach (var kvp in this.cameraDictionary.Where(p => p.Value.ServerId == serverId))
                {
                    kvp.Value.Version = -1;
                }
            }
            this.FlushAsync(serverId).FailOnFaulted();
        }

        /// <summary>
        /// Updates the maintenance status in place without raising CamerasChanged, unlike the
        /// network status handler. Events for unknown cameras are ignored.
        /// </summary>
        private void OnCameraMaintenanceStatusChanged(MaintenanceEventArgs e)
        {
            var cameraDatabaseId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));
            var model = this.FindById(cameraDatabaseId);
            if (model != null)
            {
                model.Device.MaintenanceStatus = e.Status;
            }
        }

        /// <summary>
        /// Ignores events for cameras not in the cache; otherwise it raises CamerasChanged with
        /// only that one model.
        /// </summary>
        private void OnCameraNetworkStatusChanged(CameraNetworkStatusEventArgs e)
        {
            var cameraDatabaseId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));

            var model = this.FindById(cameraDatabaseId);
            if (model == null)
            {
                return;
            }

            model.Device.NetworkStatus = e.NetworkStatus;
            CamerasChanged?.Invoke(this, new CamerasChangedEventArgs(new List<CameraModel> { model }));
        }

        /// <summary>
        /// Copies the three recording states one by one into the existing RecordingStates object
        /// instead of replacing it.
        /// </summary>
        private void OnRecordingStatesChanged(RecordingStatesEventArgs e)
        {
            var cameraDatabaseId = new CameraId(e.CameraDatabaseId, new ServerId(e.ServerId));

            var model = this.FindById(cameraDatabaseId);
            if (model != null)
            {
                model.RecordingStates.ContinuousRecordingState = e.RecordingStates.ContinuousRecordingState;
                model.RecordingStates.MotionRecordingState = e.RecordingStates.MotionRecordingState;
                model.RecordingStates.ManualRecordingState = e.RecordingStates.ManualRecordingState;

                this.RecordingStateChanged?.Invoke(this, new RecordingStateChangedEventArgs(model));
            }
        }

        private void HandleFlushRequired(CameraFlushRequiredEventArgs e)
        {
            FlushAsync(new ServerId(e.ServerId)).FailOnFaulted();
        }

        /// <summary>
        /// Forgets the server's flush flag first, so IsFlushedOnServer returns false for it. Its
        /// cameras are then moved out of the live cache, and CameraDeleted is raised only when at
        /// least one camera was removed.
        /// </summary>
        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            lock (this.isFlushedDictionary)
            {
                foreach (var serverId in e.ServerIds)
                {
                    this.isFlushedDictionary.Remove(serverId);
                }
            }

            List<KeyValuePair<CameraId, CameraModel>> serverCameras;
            lock (this.cameraDictionary)
            {
                serverCameras = this.cameraDictionary.Where(p => e.ServerIds.Contains(p.Value.ServerId)).ToList();
                foreach (var item in serverCameras)
                {
                    if (!isCleared)
                        this.removedCameraDictionary.Add(item.Key, item.Value);
                    this.cameraDictionary.Remove(item.Key);
                }
            }

            if (!serverCameras.Any())
            {
                return;
            }

            this.CameraDeleted?.Invoke(this, new CamerasDeletedEventArgs(serverCameras.Select(p => p.Value).ToList()));
        }

        /// <summary>
        /// Clears isCleared, restores the server's saved cameras at once and raises CamerasAdded
        /// for them. It then marks the server unflushed and starts a flush, whose Update call
        /// refreshes or drops the restored models.
        /// </summary>
        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            List<KeyValuePair<CameraId, CameraModel>> serverCameras;
            lock (this.cameraDictionary)
            { 
                isCleared = false;
                serverCameras = this.removedCameraDictionary.Where(p => e.ServerIds.Contains(p.Value.ServerId)).ToList();
                foreach (var item in serverCameras)
                {
                    this.removedCameraDictionary.Remove(item.Key);
                    this.cameraDictionary.Add(item.Key, item.Value);
                }
            }

            if (serverCameras.Any())
            {
                this.CamerasAdded?.Invoke(this, new CamerasAddedEventArgs(serverCameras.Select(p => p.Value).ToList()));
            }

            lock (this.isFlushedDictionary)
            {
                foreach (var serverId in e.ServerIds)
                {
                    // A server id that is already tracked is reset here. The flag stays false
                    // until a full list has been received.
                    this.isFlushedDictionary[serverId] = false;
                }
            }

            foreach (var serverId in e.ServerIds)
            {
                this.FlushAsync(serverId).FailOnFaulted();
            }
        }

        /// <summary>
        /// Flushes only on a transition into Connected: Disconnected to Connected flushes, while a
        /// Connected to Connected report does nothing.
        /// </summary>
        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.CurrentState == ServerConnectionState.Connected && e.PreviousState != ServerConnectionState.Connected)
            {
                this.FlushAsync(e.ServerId).FailOnFaulted();
            }
        }
    }
}
