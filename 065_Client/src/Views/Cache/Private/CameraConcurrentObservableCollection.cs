/*
 * Keeps an observable collection of camera view models in step with the camera cache, filtered by
 * an optional permission check. Subscribe first reconciles the current items against the cache's
 * accessible cameras, removing items no longer present and creating view models for new ones, then
 * attaches handlers for cache add and delete events. Unsubscribe detaches those handlers, and the
 * items already in the collection stay.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.UI;
using Client.Common.Cameras.Data;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.Core.Logging;
using Client.Views.Cameras;
using CameraViewModel = Client.Common.UI.CameraViewModel;

namespace Client.Views.Cache.Private
{
    class CameraConcurrentObservableCollection : ConcurrentObservableCollection<CameraViewModel>, ICameraConcurrentObservableCollection
    {
        private readonly ICacheService cacheService;
        private readonly ICameraCacheService cameraCacheService;
        /// <summary>
        /// Factory that turns a cache camera model into the view model stored in the collection,
        /// called once per camera that is added.
        /// </summary>
        private readonly Func<CameraModel, CameraViewModel> cameraViewModelProvider;

        public CameraConcurrentObservableCollection(ICacheService cacheService, ICameraCacheService cameraCacheService,
            Func<CameraModel, CameraViewModel> cameraViewModelProvider)
        {
            this.cacheService = cacheService;
            this.cameraCacheService = cameraCacheService;
            this.cameraViewModelProvider = cameraViewModelProvider;
        }

        public Func<TotalUserPermissionsDto, bool> CheckPermissions { get; set; }

        /// <summary>
        /// Subscrive to collection for events.
        /// </summary>
        public void Subscribe()
        {
            // With no CheckPermissions set, IsAccessible returns true, so every camera the cache
            // lists as accessible is kept.
            var camerasToBeAdded = cameraCacheService.AccessibleCameras.Where(IsAccessible).ToList(); // Create copy to avoid issues with array changed

            // First delete removed cameras from collection 
            foreach (var item in ToList())
            {
                // Each matched camera is dropped from the list, so what remains afterwards is only
                // the cameras that still need a view model.
                if (camerasToBeAdded.Contains(item.Camera))
                {
                    camerasToBeAdded.Remove(item.Camera);
                }
                else 
                {
                    base.Remove(item);
                }
            }

            // Then add missing cameras to collections
            if (camerasToBeAdded.Any())
            {
                base.AddRange(camerasToBeAdded.Select((c) => cameraViewModelProvider(c)));
            }

            // Handlers are attached only after reconciliation, so cache events apply to an already
            // synced collection.
            cameraCacheService.CamerasAdded += this.OnCamerasAdded;
            cameraCacheService.CameraDeleted += this.OnCameraDeleted;
        }

        /// <summary>
        /// Unsubscribe ot collection for events.
        /// </summary>
        public void Unsubscribe()
        {
            cameraCacheService.CamerasAdded -= this.OnCamerasAdded;
            cameraCacheService.CameraDeleted -= this.OnCameraDeleted;
        }

        private bool IsAccessible(CameraModel c)
        {
            if (CheckPermissions == null)
                return true;

            try
            {
                var permissions = cacheService.GetCache<IUserPermissionCache>(c.ServerId)?.Permissions;
                // A missing permission cache or the NoPermissions value denies access without
                // calling CheckPermissions.
                if (permissions == null || permissions == TotalUserPermissionsDto.NoPermissions)
                    return false;

                return CheckPermissions(permissions);
            }
            catch (CacheNotFoundException e)
            {
                // A missing cache for the camera's server is logged and treated as no access.
                Log.Warn(e);
            }

            return false;
        }

        #region Cache Event Handlers

        private void OnCamerasAdded(object sender, CamerasAddedEventArgs e)
        {
            // Newly added cameras must also pass UserPrivileges.HasAccess, and their view models
            // are added in one batch.
            var camerasToBeAdded = e.Cameras.Where(c => c.UserPrivileges.HasAccess && IsAccessible(c)).Select((c) => cameraViewModelProvider(c)).ToList();
            base.AddRange(camerasToBeAdded);
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            foreach (CameraModel camera in e.Cameras)
            {
                // The cast forces a reference comparison, so only a view model holding this exact
                // CameraModel instance is found and removed.
                CameraViewModel model = this.FirstOrDefault(c => (object)c.Camera == camera);
                if (model != null)
                {
                    Remove(model);
                }
            }
        }
        #endregion
    }
}
