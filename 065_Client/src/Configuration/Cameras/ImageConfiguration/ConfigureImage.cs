/*
 * Opens the two camera image-configuration windows and runs the edit cycle for a single camera.
 * OpenImageConfigurationCameraDialog shows a camera list with a server picker that is built from
 * the currently selected server and a CanManageCameras permission lambda.
 * OpenImageConfigurationDialogAsync first checks the camera firmware against a minimum version. It
 * then loads settings and capabilities through IImageConfiguration and shows the editor with a
 * cloned snapshot of the loaded settings. On cancel it may write that snapshot back to the server.
 * Each call builds a fresh dialog, and the class keeps no state besides its injected services.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CA.Core;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.ImageConfiguration.Data;
using Client.Configuration.Cameras.ImageConfiguration.Process;
using Client.Configuration.Cameras.ImageConfiguration.UI;
using Client.Properties;

namespace Client.Configuration.Cameras.ImageConfiguration
{
    public class ConfigureImage : IConfigureImage
    {
        /// <summary>
        /// Lowest firmware version for which the editor opens. HasImageConfigurationSupport
        /// compares against it and puts its Version text into the refusal message.
        /// </summary>
        private static readonly SoftwareVersion MinVersionForImageConfiguration = new SoftwareVersion("4", "40", null, null, '\0'.ToString(CultureInfo.InvariantCulture));

        private readonly IImageConfiguration imageConfiguration;
        private readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// Delegate invoked with ServerSelectionControlParameters that returns the server-selection
        /// view model placed on the camera dialog.
        /// </summary>
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;

        public ConfigureImage(IImageConfiguration imageConfiguration, IServerSelectionService serverSelectionService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider)
        {
            this.imageConfiguration = imageConfiguration;
            this.serverSelectionService = serverSelectionService;
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
        }

        /// <summary>
        /// Shows the multi-camera dialog modally, so the call returns only after the window closes.
        /// Both arguments must be non-null.
        /// </summary>
        public void OpenImageConfigurationCameraDialog(Window owner, ObservableCollection<CameraDO> cameras)
        {
            Parameter.RequiresNotNull(owner, "owner");
            Parameter.RequiresNotNull(cameras, "cameras");

            Log.Info("ControlEvent - OpenImageConfigurationCameraDialog");

            // The picker starts on the server held by the shared selection service and is given a
            // lambda mapping each permission to its CanManageCameras flag.
            var parameters = new ServerSelectionControlParameters(serverSelectionService.SelectedServerId, true,
                permission => permission.CanManageCameras);
            var imageConfigurationCameraDialog = new ImageConfigurationCameraDialog
            {
                Owner = owner,
                Cameras = cameras,
                ServerSelectionViewModel = serverSelectionViewModelProvider(parameters),
            };
            imageConfigurationCameraDialog.ShowDialog();
        }

        /// <summary>
        /// Requires a camera with a Device and an Id. It returns without opening the editor when
        /// the firmware is refused, after the message box, or when the loaded configuration is
        /// null; the caller gets no result value for either case.
        /// </summary>
        public async Task OpenImageConfigurationDialogAsync(Window owner, ServerId serverId, CameraDO camera)
        {
            Parameter.RequiresNotNull(owner, "owner");
            Parameter.RequiresNotNull(camera, "camera");
            Asserter.Requires(camera.Device != null);
            Asserter.Requires(camera.Id.HasValue);

            Log.Info("ControlEvent - OpenImageConfigurationDialog");

            if (HasImageConfigurationSupport(owner, camera.Device.FirmwareVersion))
            {
                var imageConfigurationDO =
                    await imageConfiguration.GetImageConfigurationAsync(owner, serverId, camera.Id.Value);

                if (imageConfigurationDO != null)
                {
                    var imageConfigurationDialog = new ImageConfigurationDialog
                    {
                        Owner = owner,
                        Camera = camera,
                        Settings = imageConfigurationDO.Settings,
                        OriginalSettings = imageConfigurationDO.Settings.Clone() as ImageSettingsDO,
                        Capabilities = imageConfigurationDO.Capabilities,
                    };

                    // Only an explicit false result is treated as cancel; a true or null result
                    // skips the revert.
                    if (imageConfigurationDialog.ShowDialog() == false)
                    {
                        Log.Info("ControlEvent - User canceled OpenImageConfigurationDialog");

                        // The revert is skipped when HasOriginalSettings is true. Otherwise the
                        // snapshot is written with the capabilities loaded earlier, and the method
                        // completes only after that awaited write.
                        if (!imageConfigurationDialog.HasOriginalSettings)
                        {
                            await imageConfiguration.SetImageConfigurationAsync(
                                owner,
                                serverId,
                                camera.Id.Value,
                                new ImageConfigurationDO
                                {
                                    Settings = imageConfigurationDialog.OriginalSettings,
                                    Capabilities = imageConfigurationDO.Capabilities
                                },
                                true);
                        }
                    }
                }
            }
        }

        private static bool HasImageConfigurationSupport(Window owner, SoftwareVersion firmwareVersion)
        {
            // A firmware version that is not valid counts as supported, so only a valid version
            // below MinVersionForImageConfiguration is refused: that case shows the message box
            // and returns false.
            var isImageConfigurationSupported = !firmwareVersion.IsVersionValid ||
                                                firmwareVersion >= MinVersionForImageConfiguration;

            // The view service is fetched from the service locator on every call, even when no
            // message is shown.
            var viewService = ServiceLocator.Get<IViewService>();
            if (!isImageConfigurationSupported)
            {
                var obsoleteFirmwareMessage = string.Format(CultureInfo.CurrentCulture, Resources.CameraManagement_ImageConfiguration_ObsoleteFirmware,
                        MinVersionForImageConfiguration.Version);
                viewService.ShowMessageBox(
                    owner,
                    obsoleteFirmwareMessage,
                    Resources.CameraManagement_ImageConfiguration_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }

            return isImageConfigurationSupported;
        }
    }
}
