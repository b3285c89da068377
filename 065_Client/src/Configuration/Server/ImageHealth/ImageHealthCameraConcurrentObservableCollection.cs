/*
 * Supplies the camera list for image-health configuration by overriding hooks of a camera
 * collection base class. GetInitialCameraModel builds an entry with every alarm and notification
 * flag off, marked not ready and unsupported. LoadCameraDataAsync then asks the image-health
 * service about each camera in turn. Supported cameras get their eight flags from the service and
 * go to the onCameraLoaded callback, while unsupported ones are removed from the collection on the
 * UI thread. UpdateItem copies loaded flags onto an existing entry.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraModel = Client.Common.Cameras.Data.CameraModel;

namespace Client.Configuration.Server.ImageHealth
{
    public class ImageHealthCameraConcurrentObservableCollection : CameraConcurrentObservableBaseCollection<ImageHealthCameraViewModel>
    {
        private readonly IImageHealthService imageHealthService;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<CameraModel, ImageHealthCameraViewModel> modelProvider;

        public ImageHealthCameraConcurrentObservableCollection(
            ICacheService cacheService,
            ICameraCacheService cameraCacheService,
            IServerInformationService serverInformationService,
            IDispatcherService dispatcherService,
            IImageHealthService imageHealthService,
            Func<CameraModel, ImageHealthCameraViewModel> modelProvider)
            : base(cacheService, cameraCacheService, serverInformationService, dispatcherService)
        {
            this.imageHealthService = imageHealthService;
            this.dispatcherService = dispatcherService;
            this.modelProvider = modelProvider;
        }

        /// <summary>
        /// Every flag is set explicitly, so the entry starts unsupported and not ready whatever
        /// defaults modelProvider gives. Each setter pair also recomputes its derived ...Enabled
        /// flag, which ends false once both are false.
        /// </summary>
        protected override ImageHealthCameraViewModel GetInitialCameraModel(CameraModel camera)
        {
            var initialViewModel = modelProvider.Invoke(camera);
            initialViewModel.IsReadyForConfiguration = false;
            initialViewModel.ImageHealthBlockRaiseAlarmEnabled = false;
            initialViewModel.ImageHealthBlockMobileNotificationEnabled = false;
            initialViewModel.ImageHealthBlurRaiseAlarmEnabled = false;
            initialViewModel.ImageHealthBlurMobileNotificationEnabled = false;
            initialViewModel.ImageHealthRedirectRaiseAlarmEnabled = false;
            initialViewModel.ImageHealthRedirectMobileNotificationEnabled = false;
            initialViewModel.ImageHealthUnderExposureRaiseAlarmEnabled = false;
            initialViewModel.ImageHealthUnderExposureMobileNotificationEnabled = false;
            initialViewModel.IsImageHealthSupported = false;
            return initialViewModel;
        }

        /// <summary>
        /// Copies flags in pairs through the public setters, so each derived ...Enabled flag ends
        /// equal to the OR of the new pair. Example: old block alarm true and mobile false, new
        /// alarm false and mobile true. After the first assignment BlockEnabled is false, after the
        /// second it is true. IsReadyForConfiguration is left unchanged here.
        /// </summary>
        protected override void UpdateItem(ImageHealthCameraViewModel oldItem, ImageHealthCameraViewModel newItem)
        {
            oldItem.ImageHealthBlockRaiseAlarmEnabled = newItem.ImageHealthBlockRaiseAlarmEnabled;
            oldItem.ImageHealthBlockMobileNotificationEnabled = newItem.ImageHealthBlockMobileNotificationEnabled;
            oldItem.ImageHealthBlurRaiseAlarmEnabled = newItem.ImageHealthBlurRaiseAlarmEnabled;
            oldItem.ImageHealthBlurMobileNotificationEnabled = newItem.ImageHealthBlurMobileNotificationEnabled;
            oldItem.ImageHealthRedirectRaiseAlarmEnabled = newItem.ImageHealthRedirectRaiseAlarmEnabled;
            oldItem.ImageHealthRedirectMobileNotificationEnabled = newItem.ImageHealthRedirectMobileNotificationEnabled;
            oldItem.ImageHealthUnderExposureRaiseAlarmEnabled = newItem.ImageHealthUnderExposureRaiseAlarmEnabled;
            oldItem.ImageHealthUnderExposureMobileNotificationEnabled = newItem.ImageHealthUnderExposureMobileNotificationEnabled;
            oldItem.IsImageHealthSupported = newItem.IsImageHealthSupported;
        }

        protected override async Task LoadCameraDataAsync(IReadOnlyList<CameraModel> cameras, Action<ImageHealthCameraViewModel> onCameraLoaded, CancellationToken ct)
        {
            // A null list loads nothing and raises no error.
            if (cameras == null)
            {
                return;
            }

            // Cameras are handled one at a time, each supported one awaiting two service calls, so
            // loaded entries arrive in list order.
            foreach (var camera in cameras)
            {
                // Throws once the token is cancelled. Cameras already passed to onCameraLoaded
                // stay loaded.
                ct.ThrowIfCancellationRequested();

                var vm = modelProvider.Invoke(camera);

                // A camera without an Id is neither loaded nor removed, so any entry already held
                // for it stays as it is.
                if (!camera.Id.HasValue)
                {
                    continue;
                }

                var supported = await imageHealthService.IsImageHealthSupportedAsync(camera.ServerId, camera.Id.Value, ct);

                // Unsupported cameras are dropped from the list instead of being shown with flags
                // off.
                if (!supported)
                {
                    RemovePlaceholder(camera);
                    continue;
                }

                vm.IsImageHealthSupported = true;

                var settings = await imageHealthService.GetCameraSettingsAsync(camera.ServerId, camera.Id.Value, ct);
                // With null settings the camera is still loaded as supported, keeping the flags
                // modelProvider gave.
                if (settings != null)
                {
                    vm.ImageHealthBlockRaiseAlarmEnabled = settings.BlockRaiseAlarmEnabled;
                    vm.ImageHealthBlockMobileNotificationEnabled = settings.BlockMobileNotificationEnabled;
                    vm.ImageHealthBlurRaiseAlarmEnabled = settings.BlurRaiseAlarmEnabled;
                    vm.ImageHealthBlurMobileNotificationEnabled = settings.BlurMobileNotificationEnabled;
                    vm.ImageHealthRedirectRaiseAlarmEnabled = settings.RedirectRaiseAlarmEnabled;
                    vm.ImageHealthRedirectMobileNotificationEnabled = settings.RedirectMobileNotificationEnabled;
                    vm.ImageHealthUnderExposureRaiseAlarmEnabled = settings.UnderExposureRaiseAlarmEnabled;
                    vm.ImageHealthUnderExposureMobileNotificationEnabled = settings.UnderExposureMobileNotificationEnabled;
                }

                onCameraLoaded(vm);
            }
        }

        /// <summary>
        /// Matches entries by CameraId values cast to DbId. When nothing matches, nothing changes.
        /// The id is built before dispatching, so the lookup and Remove both run inside the
        /// UI-thread action.
        /// </summary>
        private void RemovePlaceholder(CameraModel camera)
        {
            var cameraId = new CameraId(camera);

            dispatcherService.DispatchOnUIThread(() =>
            {
                var existing = FirstOrDefault(vm => (DbId)new CameraId(vm.Camera) == (DbId)cameraId);
                if (existing != null)
                {
                    Remove(existing);
                }
            });
        }
    }
}
