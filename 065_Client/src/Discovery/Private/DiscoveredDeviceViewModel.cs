/*
 * Presents one discovered device in the discovery list: it exposes the device's fields, derives a
 * single status from its error flags, merges later discovery reports into the same device, and
 * drives snapshot retrieval while the item is shown. The edit-credentials and tilt-orientation
 * actions from the parameters are wrapped as commands that pass the owner view model and this
 * item, and reach the view only through the status objects returned by Status. isLoaded, set by
 * OnLoaded and OnUnloaded, decides whether Update restarts snapshot retrieval. Updates write
 * straight into the wrapped DiscoveredDevice and then raise change notifications for every
 * property.
 */
namespace Client.Discovery.Private
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Client.Common.Cameras;
    using Client.Common.Snapshots;
    using Client.Common.UI.Controls.CustomToolTip;
    using Client.Discovery.Private.AddDevices.Wizard;
    using Client.Discovery.Private.Status;
    using Client.Properties;
    using Client.Themes.Svg;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using WindowsClientApi.DeviceHandling.Devices;
    using IStatusViewModel = Client.Configuration.Discovery.IStatusViewModel;

    /// <summary>
    /// The DiscoveredDeviceViewModel class.
    /// </summary>
    internal class DiscoveredDeviceViewModel : ViewModelBase, IDiscoveredDeviceViewModel
    {
        private readonly IDiscoveryCameraSnapshotService discoveryCameraSnapshotService;
        private readonly ICommand editCredentialsCommand;
        private readonly ICommand setTiltOrientationCommand;
        /// <summary>
        /// True between OnLoaded and OnUnloaded; Update restarts snapshot retrieval only while it
        /// is true.
        /// </summary>
        private bool isLoaded;

        public DiscoveredDeviceViewModel(
            IDiscoveryCameraSnapshotService discoveryCameraSnapshotService,
            DiscoveredDeviceParameters parameters,
            Func<IDiscoveredDeviceViewModel, IPreInstalledCameraToolTipViewModel> toolTipProvider)
        {
            Parameter.RequiresNotNull(parameters);

            this.discoveryCameraSnapshotService = discoveryCameraSnapshotService;
            var editCredentialsAction = parameters.EditCredentials;
            // The action receives the owner view model and this item, so the handler knows both
            // the dialog owner and the device to edit.
            this.editCredentialsCommand = new RelayCommand(() =>
            {
                editCredentialsAction(parameters.OwnerViewModel, this);
            });
            var setTiltOrientationAction = parameters.SetTiltOrientation;
            this.setTiltOrientationCommand = new RelayCommand(() =>
            {
                setTiltOrientationAction(parameters.OwnerViewModel, this);
            });
            this.Device = parameters.Device;
            // Goes through the DisplayName setter, which writes the name back to the device and
            // raises the change notification.
            this.DisplayName = new CameraDisplayName(this.Device.Name);
            this.ToolTipViewModel = toolTipProvider(this);
        }

        public DiscoveredDevice Device { get; }

        public bool CanEditInvalidCredentials => this.HasInvalidCredentials;

        public string MacAddress => this.Device.MacAddress;

        /// <summary>
        /// Name..
        /// Wont throw an validation failed exception.
        /// </summary>
        public CameraDisplayName DisplayName
        {
            // Read from Device.Name on each get, so a name written into the device, as Update
            // does, shows without the stored value.
            get { return (CameraDisplayName)this.Device.Name; }

            set
            {
                this.Device.Name = value.Name;
                this.Set(value);
            }
        }

        public DisplayAddress DisplayAddress => this.Device.DisplayAddress;

        public string Manufacturer => this.Device.Manufacturer;

        /// <summary>
        /// Gets the cameras used in the site designer to be presented int his view model
        /// </summary>
        public IEnumerable<SiteDesignerCamera> SiteDesignerCameras { get; set; }

        /// <summary>
        /// Gets or sets the selected camera from the site designer
        /// </summary>
        public SiteDesignerCamera SelectedSiteDesignerCamera
        {
            get => this.Get<SiteDesignerCamera>();
            set => this.Set(value);
        }
        
        public string Model => this.Device.Model;
        
        public string Description { get; }

        public IPreInstalledCameraToolTipViewModel ToolTipViewModel { get; set; }

        public Guid DeviceIdentifier => this.Device.DeviceIdentifier;
        
        public bool? IsPasswordProtected => this.Device.IsPasswordProtected;

        public string Password { get; set; }

        /// <summary>
        /// Any credential status other than Ok counts as invalid.
        /// </summary>
        public bool HasInvalidCredentials => this.Device.ErrorStatusDto.CredentialStatus != CredentialStatus.Ok;

        public bool IsEnabled => !this.Device.ErrorStatusDto.IsReadyToUse;

        public bool IsVerifyingCredentials
        {
            get { return this.Property(() => this.IsVerifyingCredentials); }

            set
            {
                // Status depends on this flag, so its change is announced only when the stored
                // value actually changed.
                if (this.Property(() => this.IsVerifyingCredentials, value))
                {
                    this.OnPropertiesChanged(() => this.Status);
                }
            }
        }

        public bool IsCamera => this.Device.IsCamera;
        
        /// <summary>
        /// Gets the resource key for the icon
        /// </summary>
        public string IconTemplateKey
        {
            get
            {
                // Unknown maps to the generic devices icon, while any type not listed falls to the
                // camera icon; for example ModularEncoderWithAudio shows the encoder icon.
                switch (this.Device.ProductType)
                {
                    case ProductType.Unknown:
                        return DeviceIconKeys.Devices;
                    case ProductType.Encoder:
                    case ProductType.ModularEncoder:
                    case ProductType.ModularEncoderWithAudio:
                        return DeviceIconKeys.Encoder;
                    case ProductType.NetworkIO:
                        return DeviceIconKeys.NetworkIOAudioModule;
                    case ProductType.NetworkDoorController:
                        return DeviceIconKeys.NetworkDoorController;
                    case ProductType.NetworkSpeaker:
                        return DeviceIconKeys.NetworkSpeaker;
                    case ProductType.NetworkSwitch:
                        return DeviceIconKeys.NetworkSwitch;
                    case ProductType.NetworkRadarDetector:
                        return DeviceIconKeys.NetworkRadarDetector;
                    case ProductType.Decoder:
                        return DeviceIconKeys.Decoder;
                    default:
                        return DeviceIconKeys.Camera;
                }
            }
        }

        public IStatusViewModel Status
        {
            get
            {
                // Checks run in a fixed order and the first match wins: verifying hides every
                // error, and a device with both a communication error and invalid credentials
                // shows the communication error without the edit-credentials link. Only the
                // credential and tilt-orientation statuses carry a command.
                var errorStatus = this.Device.ErrorStatusDto;

                if (this.IsVerifyingCredentials)
                {
                    return new TextStatus(Resources.DiscoveredDeviceViewModel_VerifyingPassword);
                }

                if (errorStatus.IsCommunicationError)
                {
                    return new TextStatus(Resources.CameraStatus_CommunicationError);
                }

                if (errorStatus.IsModelNotSupported)
                {
                    return new TextStatus(Resources.CameraStatus_ModelNotSupported);
                }

                // Uses the DTO's own flag, not this class's HasInvalidCredentials, which compares
                // CredentialStatus with Ok.
                if (errorStatus.HasInvalidCredentials)
                {
                    return new InvalidCredentialsStatus(this.editCredentialsCommand);
                }

                if (errorStatus.IsFirmwareObsolete)
                {
                    return new TextStatus(Resources.CameraStatus_ObsoleteFirmware);
                }

                if (errorStatus.IsIncompatibleDevice)
                {
                    return new TextStatus(Resources.CameraStatus_IncompatibleDevice);
                }

                if (errorStatus.IsFaultyDevice)
                {
                    return new TextStatus(Resources.CameraStatus_FaultyDevice);
                }

                if (errorStatus.IsTiltOrientationNotSet)
                {
                    return new SetTiltOrientationStatus(this.setTiltOrientationCommand);
                }

                if (errorStatus.IsUnsupportedOnvifDevice)
                {
                    return new TextStatus(Resources.CameraStatus_UnsupportedOnvifDevice);
                }

                if (errorStatus.IsCompanionLine)
                {
                    return new TextStatus(Resources.Device_OperationResult_CompanionLine);
                }

                return new OkStatus();
            }
        }

        public bool HasMultipleViewAreas => this.Device.HasMultipleViewAreas;

        /// <summary>
        /// Checked by default only when enabled and with a single view area; an enabled device with
        /// several view areas starts unchecked.
        /// </summary>
        public bool DefaultCheckedState =>
            this.IsEnabled &&
            !this.HasMultipleViewAreas;

        /// <summary>
        /// Stores a clone rather than the caller's instance, then notifies all properties because
        /// Status, HasInvalidCredentials and IsEnabled all read the error status.
        /// </summary>
        public void Update(ErrorStatusDto errorStatus)
        {
            this.Device.ErrorStatusDto = errorStatus.Clone();
            this.NotifyAllPropertiesChanged();
        }

        public void Update(DiscoveredDevice updatedDevice)
        {
            Parameter.RequiresNotNull(updatedDevice, "updatedCamera");

            // Records each other server that reports this device, once, and never the device's own
            // server.
            if (this.Device.ServerId != updatedDevice.ServerId && !this.Device.OtherServers.Contains(updatedDevice.ServerId))
            {
                this.Device.OtherServers.Add(updatedDevice.ServerId);
            }
       
            this.Device.CommunicationAddress = updatedDevice.CommunicationAddress;
            this.Device.HostName = updatedDevice.HostName;
            this.Device.VideoViewName = updatedDevice.VideoViewName;
            this.Device.HttpPort = updatedDevice.HttpPort;
            this.Device.ProductType = updatedDevice.ProductType;
            this.Device.IsCamera = updatedDevice.IsCamera;
            this.Device.Model = string.IsNullOrWhiteSpace(this.Device.Model) ? updatedDevice.Model : this.Device.Model;
            this.Device.Manufacturer = updatedDevice.Manufacturer;
            // A protection flag already known is kept; only a null is filled from the update.
            this.Device.IsPasswordProtected = this.Device.IsPasswordProtected ?? updatedDevice.IsPasswordProtected;
            // A length of zero is taken as unknown and filled from the update; any other value is
            // kept.
            this.Device.MaxPasswordLength = this.Device.MaxPasswordLength == 0 ? updatedDevice.MaxPasswordLength : this.Device.MaxPasswordLength;
            var updatedErrorStatus = updatedDevice.ErrorStatusDto.Clone();

            if (this.Device.ServerId != updatedDevice.ServerId)
            {
                // When another server reports the device, a non-Ok credential status already held
                // is kept, so a failure seen on one server is not hidden by another server's Ok;
                // when the held status is Ok, the reported status applies.
                updatedErrorStatus.CredentialStatus = this.Device.ErrorStatusDto.CredentialStatus != CredentialStatus.Ok ? this.Device.ErrorStatusDto.CredentialStatus : updatedErrorStatus.CredentialStatus;
            }
            
            this.Device.ErrorStatusDto = updatedErrorStatus;
            this.Device.Name = updatedDevice.Name;
            this.Device.HasMultipleViewAreas = updatedDevice.HasMultipleViewAreas;
            this.Device.Model = updatedDevice.Model;
            this.Device.Manufacturer = updatedDevice.Manufacturer;
            this.Device.VideoViewToken = updatedDevice.VideoViewToken;
            this.Device.MacAddress = updatedDevice.MacAddress;
            this.Device.SupportsDigest = updatedDevice.SupportsDigest;
            this.Device.SupportsMotion = updatedDevice.SupportsMotion;
            // Clearing this also announces Status, ending any verifying text.
            this.IsVerifyingCredentials = false;
            this.DisplayName = new CameraDisplayName(this.Device.Name);

            // Only a shown camera with no snapshot yet is refetched; the pending request is
            // cancelled first so a single retrieval runs.
            if (this.isLoaded && this.Device.Snapshot == null && this.IsCamera)
            {
                this.discoveryCameraSnapshotService.CancelRequest(this.Device);
                this.discoveryCameraSnapshotService.StartRetrievingSnapshotAsync(this.Device).FailOnFaulted();
            }

            // Every property may have changed, since the device fields and error status were
            // replaced above.
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// The values a list filter can match, including the status text, so devices can be found
        /// by their current status.
        /// </summary>
        public object[] GetFilterableObjects() => new object[] { this.Model, this.Manufacturer, this.DisplayName, this.DisplayAddress, this.MacAddress, this.Status.Description };

        public override void OnLoaded()
        {
            base.OnLoaded();
            this.isLoaded = true;
            if (this.Device != null
                && this.Device.Snapshot == null
                && this.IsCamera)
            {
                this.discoveryCameraSnapshotService.StartRetrievingSnapshotAsync(this.Device).FailOnFaulted();
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.isLoaded = false;
            // Stops any pending snapshot request for a device that is no longer shown.
            this.discoveryCameraSnapshotService.CancelRequest(this.Device);
        }
    }
}
