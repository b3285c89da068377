using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Views.Cameras;
using CameraViewModel = Client.Common.UI.CameraViewModel;

namespace Client.Views.Cache
{
    public abstract partial class CameraConcurrentObservableBaseCollection<T> : ConcurrentObservableCollection<T> where T : CameraViewModel
    {
        /// <summary>
        /// Base collection that keeps camera view models in step with the camera cache; subclasses
        /// build the view models through LoadAsync and copy fresh state over existing items in
        /// UpdateItem.
        /// </summary>
        private readonly ICacheService cacheService;
        private readonly ICameraCacheService cameraCacheService;
        /// <summary>
        /// Ids whose view models are being built right now, so concurrent loads and updates never
        /// build the same camera twice. Guarded by locking the list itself.
        /// </summary>
        private readonly List<CameraId> loadingCameraIds = new List<CameraId>();
        /// <summary>
        /// Serialises the check for an existing model and the Add that follows it, so two loads
        /// finishing together cannot both add the same camera.
        /// </summary>
        private readonly object addlock = new object();
        /// <summary>
        /// Ids of cameras that changed while IsOnHold was set; UpdateAsync with includeOnHold takes
        /// them and clears the list. Guarded by locking the list itself.
        /// </summary>
        private readonly List<CameraId> onHoldCameraIds = new List<CameraId>();

        protected CameraConcurrentObservableBaseCollection(ICacheService cacheService, ICameraCacheService cameraCacheService)
        {
            this.cacheService = cacheService;
            this.cameraCacheService = cameraCacheService;
        }

        public event EventHandler<EventArgs> Loaded;
        public event EventHandler<EventArgs> Updated;

        public bool IsOnHold { get; set; }

        /// <summary>
        /// When true, LoadAsync is given a callback and each model is added as soon as it is ready
        /// instead of all at once at the end.
        /// </summary>
        public virtual bool IsAsync { get { return false; } }

        /// <summary>
        /// When null, every camera passes the permission check; otherwise it decides on the
        /// permissions of the camera's server.
        /// </summary>
        public Func<TotalUserPermissionsDto, bool> CheckPermissions { get; set; }

        /// <summary>
        /// Subscrive to collection for events.
        /// </summary>
        public void Subscribe()
        {
            this.IsOnHold = false;

            // Load active cameras.
            var camerasToBeAdded = cameraCacheService.AccessibleCameras.Where(c => IsAccessible(c)).ToList(); // Create copy to avoid issues with array changed

            // Cameras already in the collection are only refreshed, not rebuilt, which keeps the
            // existing view model instances.
            var camerasToBeUpdated = new List<CameraId>();

            foreach (var item in ToList())
            {
                if (camerasToBeAdded.Contains(item.Camera))
                {
                    camerasToBeAdded.Remove(item.Camera);
                    camerasToBeUpdated.Add(new CameraId(item.Camera));
                }
                else 
                {
                    // base.Remove is used because the camera is no longer accessible.
                    base.Remove(item);
                }
            }

            // Runs without awaiting, so Loaded fires later. Handlers are attached right after, and
            // events that arrive while this runs are filtered through loadingCameraIds.
            UpdateAndLoadInternalAsync(camerasToBeUpdated, camerasToBeAdded).FailOnFaulted();

            cameraCacheService.CamerasAdded += this.OnCamerasAdded;
            cameraCacheService.CameraDeleted += this.OnCameraDeleted;
            cameraCacheService.CamerasChanged += this.OnCamerasChanged;
         }

        /// <summary>
        /// Unsubscribe ot collection for events.
        /// </summary>
        public void Unsubscribe()
        {
            cameraCacheService.CamerasAdded -= this.OnCamerasAdded;
            cameraCacheService.CameraDeleted -= this.OnCameraDeleted;
            cameraCacheService.CamerasChanged -= this.OnCamerasChanged;

            // Clearing this lets a later Subscribe load these cameras again, even if a load from
            // before is still in flight.
            lock (this.loadingCameraIds)
                this.loadingCameraIds.Clear();
        }

        /// <summary>
        /// Update the camera collection with new information from the cache or add cameras that are missing in the collection
        /// </summary>
        public async Task UpdateAsync(IEnumerable<CameraId> cameraIds, bool includeOnHold = false)
        {
            var cameraIdsToLoad = new List<CameraId>();
            if(includeOnHold)
            {
                // Retrieve on hold cameras.
                lock(this.onHoldCameraIds)
                {
                    // The on-hold ids come first, and the requested ids are merged after them
                    // without duplicates. cameraIds may be null only on this path.
                    cameraIdsToLoad.AddRange(this.onHoldCameraIds);
                    this.IsOnHold = false;
                    this.onHoldCameraIds.Clear();
                }
            }
            else if(cameraIds == null || !cameraIds.Any())
                return; // Nothing to update. This happens when no cameras are on hold.

            // Make sure the collection doesn't contain any already loading cameras.
            lock(this.loadingCameraIds)
            {
                var newCameraIds = (cameraIds ?? Enumerable.Empty<CameraId>()).Where(id => !cameraIdsToLoad.Contains(id)).ToList();
                cameraIdsToLoad.AddRange(newCameraIds);
                // Ids that another load has already claimed are dropped here, so that load alone
                // adds or updates them.
                cameraIdsToLoad = cameraIdsToLoad.Where(id => !this.loadingCameraIds.Contains(id)).ToList();
            }

            // Get all accessible cameras where the id is in the list of ids to be loaded
            var cameras = cameraCacheService.AccessibleCameras.Where(c => cameraIdsToLoad.Contains(new CameraId(c)) && IsEnabled(c)).ToList();
            if(!cameras.Any())
                return;

            // Make sure ids contains the actual ids and not the ids we may have saved
            cameraIdsToLoad = cameras.Select(c => new CameraId(c)).ToList();

            lock(this.loadingCameraIds)
            {
                this.loadingCameraIds.AddRange(cameraIdsToLoad);
            }

            try
            {
                if (IsAsync)
                {
                    await this.LoadAsync(cameras, addOrUpdateAction);
                }
                else
                {
                    var newCameraViewModels = await this.LoadAsync(cameras);
                    if (newCameraViewModels == null || !newCameraViewModels.Any())
                    {
                        return;
                    }

                    foreach (var newModel in newCameraViewModels)
                    {
                        addOrUpdateAction(newModel);
                    }
                }
            }
            finally
            {
                // Claims that no model released, because the load returned none or fewer models
                // than asked or threw, are released here, so later changes to those cameras are
                // processed again.
                lock(this.loadingCameraIds)
                {
                    foreach (var id in cameraIdsToLoad)
                        this.loadingCameraIds.Remove(id);
                }
            }

            // Adds the camera if it is missing and otherwise updates the existing model in place,
            // then releases its claim so later changes to that camera are processed again.
            void addOrUpdateAction(T newModel)
            {
                lock(this.addlock)
                {
                    T existingModel = this.FirstOrDefault(m => new CameraId(m.Camera) == new CameraId(newModel.Camera));
                    if(existingModel == null)
                        Add(newModel);
                    else
                        this.UpdateItemInternal(existingModel, newModel);
                }

                lock(this.loadingCameraIds)
                {
                    this.loadingCameraIds.Remove(new CameraId(newModel.Camera));
                }
            }
        }

        private async Task UpdateAndLoadInternalAsync(List<CameraId> camerasToUpdate, List<CameraModel> camerasToAdd)
        {
            // Updates run before adds so that Loaded fires only after both have finished.
            if (camerasToUpdate.Any())
                await UpdateAsync(camerasToUpdate);

            if (camerasToAdd.Any())
                await LoadInternalAsync(camerasToAdd);

            Loaded?.Invoke(this, EventArgs.Empty);
        }

        internal abstract void UpdateItem(T oldItem, T newItem);

        private void UpdateItemInternal(T oldItem, T newItem)
        {
            // The model reference is swapped before UpdateItem so subclasses see the new camera on
            // oldItem.
            oldItem.Camera = newItem.Camera;
            this.UpdateItem(oldItem, newItem);
        }

        private bool IsAccessible(CameraModel c)
        {
            if (CheckPermissions == null)
                return true;

            try
            {
                var permissions = cacheService.GetCache<IUserPermissionCache>(c.ServerId)?.Permissions;
                // Treats a server with no cached permissions, or with NoPermissions, as
                // inaccessible without calling CheckPermissions.
                if (permissions == null || permissions == TotalUserPermissionsDto.NoPermissions)
                    return false;

                return CheckPermissions(permissions);
            }
            catch (CacheNotFoundException e)
            {
                // A missing permission cache means the camera is hidden, not that loading fails.
                Log.Warn(e);
            }

            return false;
        }

        private static bool IsEnabled(CameraModel c)
        {
            return c.Device.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Ok && c.IsEnabled;
        }

        #region Cache Event Handlers

        /// <summary>
        /// Load new cameras asynchronously.
        /// </summary>
        /// <param name="cameras">Cameras to be loaded.</param>
        private async Task LoadInternalAsync(IEnumerable<CameraModel> cameras)
        {
            if (cameras == null || !cameras.Any())
                return;

            var camerasToLoad = new List<CameraModel>();
            // This lock is needed for when multiple threads are trying to load the widget grid at the same time.
            // If this lock is not here, permissions will not be loaded correctly and a widget will thus nog be loaded.
            // Locking the load bit fixes this issue.
            lock(this.loadingCameraIds)
            {
                // Only cameras that no other load has claimed are taken, and they are claimed in
                // the same lock so a parallel call cannot take them too.
                camerasToLoad = cameras.Where(id => !this.loadingCameraIds.Contains(new CameraId(id))).ToList();
                this.loadingCameraIds.AddRange(camerasToLoad.Select(c => new CameraId(c)));
            }

            try
            {
                if (IsAsync)
                {
                    await LoadAsync(camerasToLoad, addAction);
                }
                else
                {
                    var newCameraViewModels = await LoadAsync(camerasToLoad);
                    if (newCameraViewModels == null || !newCameraViewModels.Any())
                    {
                        return;
                    }
                    
                    // This lock is needed for when multiple threads are trying to add cameras to a collection, typically video view grid that the layouts are loaded.
                    // If this lock is not here, permissions will not be loaded correctly when adding to an override. Should ny needed anywhere else but leaving it here for safety.
                    lock (this.addlock)
                    {
                        // This filter runs lazily inside AddRange, while addlock is held, so the
                        // duplicate check sees the current items.
                        var newCameraViewModelsToAdd = newCameraViewModels.Where(m => this.FirstOrDefault(c => new CameraId(c.Camera) == new CameraId(m.Camera)) == null);
                        AddRange(newCameraViewModelsToAdd);
                    }
                }
            }
            finally
            {
                // Every claim is released, also when the load returned nothing or threw.
                lock (this.loadingCameraIds)
                {
                    foreach (CameraModel model in camerasToLoad)
                    {
                        this.loadingCameraIds.Remove(new CameraId(model));
                    }
                }
            }

            void addAction(T model)
            {
                lock(this.addlock)
                {
                    // Adds only, never updates; a camera that arrived meanwhile through another
                    // path is left as it is.
                    if(this.All(c => new CameraId(c.Camera) != new CameraId(model.Camera)))
                        Add(model);
                }

                lock(this.loadingCameraIds)
                {
                    this.loadingCameraIds.Remove(new CameraId(model.Camera));
                }
            }
        }

        private void OnCamerasAdded(object sender, CamerasAddedEventArgs e)
        {
            // The camera's own access flag and the server permissions must both allow it.
            var camerasToBeAdded = e.Cameras.Where(c => c.UserPrivileges.HasAccess && IsAccessible(c)).ToList();

            LoadInternalAsync(camerasToBeAdded).FailOnFaulted();
        }

        private void OnCamerasChanged(object sender, CamerasChangedEventArgs e)
        {
            // If onhold is set, we only accumulate the cameras that changed.
            if (this.IsOnHold)
            {
                // While on hold, nothing is loaded; only ids are gathered. Duplicates may pile up
                // and are removed when UpdateAsync merges them.
                lock(this.onHoldCameraIds)
                {
                    var onHoldCameraIdsToAdd = e.Cameras.Where(c => c.UserPrivileges.HasAccess && IsAccessible(c) && IsEnabled(c)).Select(c => new CameraId(c.Id, c.ServerId)).ToList();
                    this.onHoldCameraIds.AddRange(onHoldCameraIdsToAdd);
                }
            }
            else
            {
                // IsEnabled is not checked here because UpdateAsync filters on it itself.
                var cameraIds = e.Cameras.Where(c => c.UserPrivileges.HasAccess && IsAccessible(c)).Select(c => new CameraId(c.Id, c.ServerId)).ToList();

                UpdateAndSendAsync(cameraIds).FailOnFaulted();
            }
        }

        private async Task UpdateAndSendAsync(IEnumerable<CameraId> newCameras)
        {
            await UpdateAsync(newCameras);
            Updated?.Invoke(this, EventArgs.Empty);
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            foreach (CameraModel camera in e.Cameras)
            {
                // Matches by reference to the cache's CameraModel, not by CameraId.
                T model = this.FirstOrDefault(c => (object)c.Camera == camera);
                if (model != null)
                {
                    Remove(model);
                }
            }
        }

        #endregion
    }
}
