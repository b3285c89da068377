/*
 * Routes PTZ requests for camera models to one controller per camera. Controllers are created on
 * first use through the injected factory and cached in a dictionary keyed by camera model. Each
 * request first checks that the camera is valid, that it has PTZ and that the user has PTZ access,
 * then that the server is known and connected. If any check fails, the request is dropped without
 * an error. Cached controllers are removed when their server is removed or the camera is deleted,
 * and the dictionary itself serves as the lock.
 */
namespace Client.Views.Cameras.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using WindowsClientApi.Video.Ptz;

    [SingleInstance]
    internal class PtzCommandService : IPtzCommandService
    {
        private readonly IServerInformationService serverInformationService;

        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Factory taking the server id and camera id. It is called only when no controller is
        /// cached for the camera.
        /// </summary>
        private readonly Func<ServerId, int, IPtzClientController> ptzControllerProvider;

        /// <summary>
        /// Keyed by CameraModel, so lookups depend on CameraModel equality. Every access locks on
        /// this dictionary.
        /// </summary>
        private readonly Dictionary<CameraModel, IPtzClientController> ptzControllerDictionary = new Dictionary<CameraModel, IPtzClientController>();

        public PtzCommandService(IServerInformationService serverInformationService, ICameraCacheService cameraCacheService, Func<ServerId, int, IPtzClientController> ptzControllerProvider)
        {
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
            this.ptzControllerProvider = ptzControllerProvider;

            // These handlers keep the cache in step when servers are removed or cameras are
            // deleted.
            serverInformationService.ServerRemoving += HandleServerRemoving;
            cameraCacheService.CameraDeleted += OnCameraDeleted;
        }

        public void Move(CameraModel camera, Direction direction)
        {
            var ptzController = GetPtzController(camera);
            // Null-conditional call: without a usable controller the request is ignored. The same
            // pattern is used in each request method below.
            ptzController?.Move(direction);
        }

        public void Zoom(CameraModel camera, int steps)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.Zoom(steps);
        }

        public void Center(CameraModel camera, Point point, uint imageWidth, uint imageHeight)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.Center(point, imageWidth, imageHeight);
        }

        public void ZoomToArea(CameraModel camera, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.ZoomToArea(centerPoint, zoomFactor, imageWidth, imageHeight);
        }

        public void ContinuousPanAndTilt(CameraModel camera, int panSpeed, int tiltSpeed)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.ContinuousPanAndTilt(panSpeed, tiltSpeed);
        }

        public void ContinuousTraverse(CameraModel camera, int speed)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.ContinuousTraverse(speed);
        }

        public void ContinuousZoom(CameraModel camera, int speed, double duration)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.ContinuousZoom(speed, duration);
        }

        public void ContinuousZoom(CameraModel camera, int speed)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.ContinuousZoom(speed);
        }

        public void ContinuousFocus(CameraModel camera, int speed)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.ContinuousFocus(speed);
        }

        public void GotoPreset(CameraModel camera, string presetName, string presetToken, bool includeAuditLog = true)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.GotoPreset(presetName, presetToken, includeAuditLog);
        }

        public void RefreshPresets(CameraModel camera)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.RefreshPresets();
        }

        public void Focus(CameraModel camera, int steps)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.Focus(steps);
        }

        public void Autofocus(CameraModel camera, OnOff onOff)
        {
            var ptzController = GetPtzController(camera);
            ptzController?.Autofocus(onOff);
        }

        /// <summary>
        /// Checks in order: a non-null camera with an id, PTZ capability, then user privilege. The
        /// first failed check is logged and the result is false.
        /// </summary>
        public bool HasPtzAccess(CameraModel camera)
        {
            var hasPtzAccess = false;
            if (camera == null || !camera.Id.HasValue)
            {
                Log.Info("Invalid camera");
            }
            else if (!camera.Capabilities.HasPtz)
            {
                Log.Info("cameraId={0} does not have PTZ", camera.Id.Value);
            }
            else if (!camera.UserPrivileges.HasPtzAccess)
            {
                Log.Info("User does not have PTZ access to cameraId={0}", camera.Id.Value);
            }
            else
            {
                hasPtzAccess = true;
            }

            return hasPtzAccess;
        }

        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                ClearServer(serverId);
            }
        }

        private void ClearServer(ServerId serverId)
        {
            lock (ptzControllerDictionary)
            {
                List<CameraModel> ptzControllerKeysToRemove =
                    ptzControllerDictionary.Keys.Where(camera => camera.ServerId == serverId).ToList();

                foreach (var ptzController in ptzControllerKeysToRemove)
                {
                    ptzControllerDictionary.Remove(ptzController);
                }
            }
        }

        private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
        {
            lock (ptzControllerDictionary)
            {
                foreach (var camera in e.Cameras)
                {
                    // Remove returns false for cameras that have no controller, so such cameras
                    // are skipped without error.
                    ptzControllerDictionary.Remove(camera);
                }
            }
        }

        private IPtzClientController GetPtzController(CameraModel camera)
        {
            IPtzClientController ptzController = null;

            if (HasPtzAccess(camera))
            {
                lock (ptzControllerDictionary)
                {
                    // A controller is created only if none is cached and the server is still
                    // known, so a removed server gets no new entries.
                    if (!ptzControllerDictionary.TryGetValue(camera, out ptzController) && serverInformationService.Contains(camera.ServerId))
                    {
                        // Id has a value here, because HasPtzAccess returns true only for cameras
                        // that have one.
                        ptzController = ptzControllerProvider(camera.ServerId, camera.Id.Value);
                        ptzControllerDictionary.Add(camera, ptzController);
                    }
                }
            }

            // Returns the controller only while its server reports connected. A missing controller
            // gives null, and so does a cached one on a disconnected server, which stays cached.
            return ptzController?.IsServerConnected ?? false ? ptzController : null;
        }
    }
}
