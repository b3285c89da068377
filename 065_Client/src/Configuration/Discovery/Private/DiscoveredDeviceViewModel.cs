using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.Devices;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Common.Network;
using Client.Common.RenderWindow;
using Client.Common.Snapshots;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Configuration.Discovery.Private.AddDevices;
using Client.Configuration.Discovery.Private.AddDevices.Wizard;
using Client.Configuration.Discovery.Private.Status;
using Client.Application.Settings;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Configuration.Discovery.Private
{
    /// <summary>
    /// Row model for one discovered device. Status is derived from Device.ErrorStatusDto, and
    /// preview snapshots are fetched only while the row's view is loaded.
    /// </summary>
    internal class DiscoveredDeviceViewModel : ViewModelBase, IDiscoveredDeviceViewModel
    {
        private readonly Tabs.IOpenTabService openTabService;
        private readonly IDiscoveryCameraSnapshotService discoveryCameraSnapshotService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IViewService viewService;
        private readonly IDefaultCameraConfigurationUserSettings userSettings;
        private readonly ICredentialsService credentialsService;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly ISetHttpsConfigurationService setConfigurationHttpsService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IConcurrentObservableCollection<IDiscoveredDeviceViewModel> devices;
        private bool isLoaded;

        /// <summary>
        /// The devices list is shared by every row and is used for the name uniqueness check and
        /// the HTTPS fix. UpdateStatus runs last because it reads Device, which must already be
        /// assigned.
        /// </summary>
        public DiscoveredDeviceViewModel(Tabs.IOpenTabService openTabService, IDiscoveryCameraSnapshotService discoveryCameraSnapshotService, DiscoveredDeviceParameters parameters, Func<IDiscoveredDeviceViewModel, IPreInstalledCameraToolTipViewModel> toolTipProvider, IViewService viewService, IDeviceCacheService deviceCacheService, IDefaultCameraConfigurationUserSettings userSettings, ICredentialsService credentialsService, ITiltOrientationService tiltOrientationService, ISetHttpsConfigurationService setConfigurationHttpsService, IGeneralUserSettings generalUserSettings)
        {
            Parameter.RequiresNotNull(parameters);

            this.openTabService = openTabService;
            this.discoveryCameraSnapshotService = discoveryCameraSnapshotService;
            this.viewService = viewService;
            this.deviceCacheService = deviceCacheService;
            this.devices = parameters.Devices;
            Device = parameters.Device;

            // The provider receives this row before the services below are assigned and before the
            // first status is computed, so it should only keep the reference.
            ToolTipViewModel = toolTipProvider(this);

            // The lambda reads Device when the command runs, so a later rename or address change
            // is used.
            HyperLinkCommand = new RelayCommand(() => ExecuteHyperLinkAction(Device.ServerId, Device.Name, Device.DiscoveryId));
            StatusActionCommand = new RelayCommandAsync(ExecuteStatusActionAsync);

            this.userSettings = userSettings;
            this.credentialsService = credentialsService;
            this.tiltOrientationService = tiltOrientationService;
            this.setConfigurationHttpsService = setConfigurationHttpsService;
            this.generalUserSettings = generalUserSettings;
            UpdateStatus();
        }

        public bool IsIgnoringAutoDiscoveryDevices { get; set; }
        public bool IsAlreadyAdded { get; set; }
        public DiscoveryTypeDto DiscoveryType { get; set; }
        /// <summary>
        /// Already added devices are always hidden. Auto-discovered ones are hidden while
        /// IsIgnoringAutoDiscoveryDevices is set, demo cameras follow the user setting, and every
        /// other type is shown. No change notification is raised here; callers use
        /// RefreshIsVisible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (IsAlreadyAdded)
                {
                    return false;
                }

                return DiscoveryType switch
                {
                    DiscoveryTypeDto.AutoDiscovery => !IsIgnoringAutoDiscoveryDevices,
                    DiscoveryTypeDto.DemoCamera => generalUserSettings.IncludeDemoCamerasInDeviceDiscovery,
                    _ => true,
                };
            }
        }
        #region UI Common Properties

        public DiscoveredDevice Device { get; }

        /// [UI Binding]
        /// <summary>
        /// Gets the name of the device <see cref="DiscoveredDevice"/>
        /// </summary>
        public string DeviceName => Device.Name;

        /// [UI Binding]
        /// <summary>
        /// Gets the connection of the device <see cref="DiscoveredDevice"/>
        /// </summary>
        public DeviceConnection DeviceConnection => Device.DeviceConnection;

        /// [UI Binding]
        /// <summary>
        /// Gets the mac address <see cref="DiscoveredDevice"/>
        /// </summary>
        public string MacAddress => Device.ApiMode == ApiMode.Demo ? DemoDeviceConstants.MacAddress : Device.MacAddress;

        /// [UI Binding]
        /// <summary>
        /// Gets and sets the name of the device <see cref="DiscoveredDevice"/>
        /// </summary>
        public CameraDisplayName DisplayName
        {
            get { return Device.Name; }
            // changeNameUndone being true means the new name is applied. The name is checked
            // against cached device names and aliases and against the other discovered rows, using
            // case-sensitive string equality. On a clash, only a Yes answer keeps the new name.
            // Setting an unchanged name skips the check but still raises the change.
            set
            {
                bool changeNameUndone = true;
                if (Device.Name != value.Name)
                {
                    bool existsInCache = deviceCacheService.DeviceList.Any(d => d.Name == value.Name) || deviceCacheService.DeviceList.Any(d => d.Names.Any(name => name == value.Name));
                    bool existsInDiscoveredDevice = this.devices.Any(d => d.DisplayName.Name == value.Name);
                    if (existsInCache || existsInDiscoveredDevice)
                    {
                        changeNameUndone = viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Properties.Resources.DeviceDialog_NonUniqueName), Properties.Resources.OtherDevices_Edit_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.DeviceNameNotUnique) == MessageBoxResult.Yes;
                    }
                }

                if (changeNameUndone)
                {
                    Device.Name = value.Name;
                    OnPropertiesChanged(nameof(DisplayName));
                }
            }
        }

        public DisplayIPAddress DisplayAddress => Device.DisplayIPAddress;

        /// [UI Binding]
        /// <summary>
        /// Gets the host name <see cref="DeviceConnection.Hostname"/>
        /// </summary>
        public string HostName => Device.DeviceConnection.Hostname;

        /// [UI Binding]
        /// <summary>
        /// Gets the manufacturer name <see cref="DiscoveredDevice"/>
        /// </summary>
        public string Manufacturer => Device.Manufacturer;

        public IEnumerable<SiteDesignerDevice> SiteDesignerDevices { get; set; } = null;
        public SiteDesignerDevice SelectedSiteDesignerDevice { get => Get<SiteDesignerDevice>(); set => Set(value); }

        /// [UI Binding]
        /// <summary>
        /// Gets the model <see cref="DiscoveredDevice"/>
        /// </summary>
        public string Model => Device.Model;

        /// [UI Binding]
        /// <summary>
        /// Gets and sets the description <see cref="DiscoveredDevice"/>
        /// </summary>
        public string Description { get; set; }

        /// [UI Binding]
        /// <summary>
        /// Gets the tooltip shown when hovering over the camera
        /// </summary>
        public IPreInstalledCameraToolTipViewModel ToolTipViewModel { get; set; }

        /// [UI Binding]
        /// <summary>
        /// Gets the DeviceIdentifier of the device <see cref="DiscoveredDevice"/>
        /// </summary>
        public Guid DeviceIdentifier => Device.DeviceIdentifier;

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating whether or not the device is password protected <see cref="DiscoveredDevice"/>
        /// </summary>
        public bool IsPasswordProtected => !SetPasswordStatusHelper.RequiresNewPassword(Device);

        /// [UI Binding]
        /// <summary>
        /// Gets and sets the password of the device <see cref="DiscoveredDevice"/>
        /// </summary>
        public string Password { get; set; }

        /// [UI Binding]
        /// <summary>
        /// Gets the rules of the device password <see cref="DiscoveredDevice"/>
        /// </summary>
        public PasswordPolicies PasswordPolicies => Device.PasswordPolicies;

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating whether the credentials set for the device are not valid.
        /// </summary>
        public bool HasInvalidCredentials => Device.ErrorStatusDto.CredentialStatus != CredentialStatus.Valid;

        /// <summary>
        /// Gets a value indicating whether the device has unencrypted (HTTP) authentication.
        /// </summary>
        public bool HasUnencryptedAuthentication => Device.DeviceConnection.Protocol == DeviceProtocol.Http && Device.DeviceConnection.Authentication == DeviceAuthentication.Plain;

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating if user setup is required for the device <see cref="DiscoveredDevice.ErrorStatusDto"/>
        /// </summary>
        public bool IsUserSetupRequired => Device.ErrorStatusDto.IsUserSetupRequired;

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating if the device is enabled <see cref="DiscoveredDevice.ErrorStatusDto"/>
        /// </summary>
        public bool IsEnabled => Device.ErrorStatusDto.IsReadyToUse && IsPasswordProtected;

        /// [UI Binding]
        /// <summary>
        /// Gets or sets value indicating if the device is loading
        /// </summary>
        public bool IsLoading { get => Get<bool>(); set { Set(value); UpdateStatus(); } }

        /// <summary>
        /// The setter also stores the value as the default in user settings, so the choice made for
        /// one device carries over to the next.
        /// </summary>
        public HttpsOptions HttpsOptions
        {
            get => Device.HttpsOptions;
            set
            {
                Device.HttpsOptions = value;
                userSettings.HttpsOptions = (int)value;
            }
        }

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating if device is camera or not <see cref="DeviceInfoDto.IsCamera"/>
        /// </summary>
        public bool IsCamera => Device.IsCamera;

        /// [UI Binding]
        /// <summary>
        /// Icon key value to choose correct icon between vector icons <see cref="DiscoveredDevice.ProductType"/>
        /// </summary>
        public string IconTemplateKey
        {
            get
            {
                // Unlisted product types fall back to the camera icon. RelayIo shares the IO/audio
                // module icon.
                string key = Device.ProductType switch
                {
                    ProductType.Pocket => Client.Themes.Svg.DeviceIconKeys.Devices,
                    ProductType.VideoEncoder or ProductType.VideoEncoderBeta => Client.Themes.Svg.DeviceIconKeys.Encoder,
                    ProductType.NetworkIoAudioModule => Client.Themes.Svg.DeviceIconKeys.NetworkIOAudioModule,
                    ProductType.DoorController => Client.Themes.Svg.DeviceIconKeys.NetworkDoorController,
                    ProductType.NetworkSpeaker => Client.Themes.Svg.DeviceIconKeys.NetworkSpeaker,
                    ProductType.SirenLightController => Client.Themes.Svg.DeviceIconKeys.SirenAndLight,
                    ProductType.NetworkSwitch => Client.Themes.Svg.DeviceIconKeys.NetworkSwitch,
                    ProductType.RadarController or ProductType.RadarCombo => Client.Themes.Svg.DeviceIconKeys.Radar,
                    ProductType.NetworkVideoDecoder or ProductType.DisplayCube => Client.Themes.Svg.DeviceIconKeys.Decoder,
                    ProductType.ConsoleStream => Client.Themes.Svg.DeviceIconKeys.Stream,
                    ProductType.RecorderBeta => Client.Themes.Svg.DeviceIconKeys.Recorder,
                    ProductType.RelayIo => Client.Themes.Svg.DeviceIconKeys.NetworkIOAudioModule,
                    _ => Client.Themes.Svg.DeviceIconKeys.Camera,
                };

                return key;
            }
        }

        /// [UI Binding]
        /// <summary>
        /// Gets the device Status as localized string
        /// </summary>
        public string LocalizedStatusString { get => Get<string>(); private set => Set(value); }

        /// [UI Binding]
        /// <summary>
        /// Gets the device Status
        /// </summary>
        public DiscoveredDeviceStatus Status
        {
            get => Get<DiscoveredDeviceStatus>();
            private set
            {
                Set(value);
                // The localized text is part of GetFilterableObjects, so text filtering follows
                // status changes.
                LocalizedStatusString = StatusHelper.ToUserFriendlyText(value);
            }
        }

        /// [UI Binding]
        /// <summary>
        ///  Gets a value indicating whether or not the device shows the firmware not supported
        /// </summary>
        public bool HasFirmwareWarning => !string.IsNullOrEmpty(Device.FirmwareVersion) && !Device.IsFirmwareVersionSupported;

        /// [UI Binding]
        /// <summary>
        ///  Gets a value indicating whether or not the device status is shown as a hyperlink
        /// </summary>
        public bool IsHyperlinkStatus => this.Status
            is DiscoveredDeviceStatus.HttpsCertificateAuthorityExpired
            or DiscoveredDeviceStatus.HttpsCertificateNameMismatch
            or DiscoveredDeviceStatus.HttpsCertificateNotTrusted
            or DiscoveredDeviceStatus.InvalidCredentialsEncrypted
            or DiscoveredDeviceStatus.InvalidCredentialsUnencrypted
            or DiscoveredDeviceStatus.SetRootCredentials
            or DiscoveredDeviceStatus.TiltOrientationNotSet
        ;

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating whether or not the device is communicating
        /// </summary>
        public bool IsCommunicatingStatus => Status == DiscoveredDeviceStatus.Communicating;

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating whether or not the device status is shown as text only,
        /// because it is not hyperlink or communicating.
        /// </summary>
        public bool IsTextStatus => !IsHyperlinkStatus && !IsCommunicatingStatus;

        /// [UI Binding]
        /// <summary>
        ///  Gets a value indicating if the device has multipe sensors
        /// </summary>
        public bool HasMultipleViewAreas => Device.HasMultipleViewAreas;

        /// [UI Binding]
        /// <summary>
        /// Gets the state of the device checkbox.
        /// </summary>
        public bool DefaultCheckedState => IsEnabled && !HasMultipleViewAreas;

        #endregion

        #region Commands
        /// [UI Binding]
        /// <summary>
        /// Gets a command which correlates with the status of the device.
        /// See <see cref="DiscoveredDeviceStatus"/> for possible statuses.
        /// </summary>
        public ICommand StatusActionCommand { get; }

        /// [UI Binding]
        /// <summary>
        /// Gets a command which correlates with the host name
        /// </summary>
        public ICommand HyperLinkCommand { get; }

        /// [UI Binding]
        /// <summary>
        /// Gets a value indicating if the host name is clickable
        /// </summary>
        public bool ShowHostNameLink => HostNameHelper.IsValidHostName(Device.DeviceConnection.Hostname, false);

        /// [UI Binding]
        /// <summary>
        /// Gets and sets the password used to activate encryption on the recorder
        /// </summary>
        public string TelvonexRecorderEncryptionPassword { get; set; }

        /// [UI Binding]
        /// <summary>
        /// Gets the Id of the device added to the system
        /// </summary>
        public int? DeviceIdAfterAdd { get; set; }

        /// [UI Binding]
        /// <summary>
        /// Gets the Id of the camera added to the system
        /// </summary>
        public int? CameraIdAfterAdd { get; set; }
        #endregion

        /// <summary>
        /// A clone is stored, not the caller's instance. Status is recomputed before the change
        /// notification so that bindings read the new value.
        /// </summary>
        public void UpdateErrorStatus(ErrorStatusDto errorStatus)
        {
            Device.ErrorStatusDto = errorStatus.Clone();

            UpdateStatus();
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Refreshes the row from a newer discovery result. A non-empty name is kept, so a rename
        /// by the user survives the refresh. After this call, Device shares the DeviceConnection
        /// object of updatedDevice.
        /// </summary>
        public void UpdateDiscoveredDeviceInformation(DiscoveredDevice updatedDevice)
        {
            Parameter.RequiresNotNull(updatedDevice, nameof(updatedDevice));

            Device.DeviceConnection = updatedDevice.DeviceConnection;
            Device.VideoViewName = updatedDevice.VideoViewName;
            Device.ProductType = updatedDevice.ProductType;
            Device.IsCamera = updatedDevice.IsCamera;
            Device.Model = updatedDevice.Model;
            Device.Manufacturer = updatedDevice.Manufacturer;
            Device.IsPasswordProtected = updatedDevice.IsPasswordProtected;
            Device.MaxPasswordLength = updatedDevice.MaxPasswordLength;
            Device.PasswordPolicies = updatedDevice.PasswordPolicies;
            Device.FirmwareVersion = updatedDevice.FirmwareVersion;
            Device.IsFirmwareVersionSupported = updatedDevice.IsFirmwareVersionSupported;
            Device.EmbeddedDevelopmentVersion = updatedDevice.EmbeddedDevelopmentVersion;
            Device.ErrorStatusDto = updatedDevice.ErrorStatusDto.Clone();
            Device.HasMultipleViewAreas = updatedDevice.HasMultipleViewAreas;
            Device.Model = updatedDevice.Model;
            Device.Manufacturer = updatedDevice.Manufacturer;
            Device.VideoViewToken = updatedDevice.VideoViewToken;
            Device.MacAddress = updatedDevice.MacAddress;
            Device.DeviceConnection.Protocol = updatedDevice.DeviceConnection.Protocol;
            Device.DeviceConnection.Authentication = updatedDevice.DeviceConnection.Authentication;
            Device.ApiMode = updatedDevice.ApiMode;
            Device.SupportsMotion = updatedDevice.SupportsMotion;
            Device.HttpsOptions = updatedDevice.HttpsOptions;

            if (string.IsNullOrEmpty(Device.Name))
            {
                Device.Name = updatedDevice.Name;
            }

            UpdateStatus();
            NotifyAllPropertiesChanged();

            // Display snapshot if start fetching after view is loaded.
            if (isLoaded && Device.Snapshot == null && IsCamera)
            {
                discoveryCameraSnapshotService.CancelRequest(Device);
                discoveryCameraSnapshotService.StartRetrievingSnapshotAsync(Device).CrashOnFaulted();
            }
        }

        public void RefreshIsVisible()
        {
            OnPropertyChanged(nameof(IsVisible));
        }

        /// <summary>
        /// Values the list filter matches against. Status text is included, so the filter follows
        /// status changes.
        /// </summary>
        public object[] GetFilterableObjects() => new object[]
        {
            Model,
            Manufacturer,
            DisplayName,
            DisplayAddress,
            HostName,
            MacAddress,
            LocalizedStatusString
        };

        /// <summary>
        /// isLoaded is set first so that information updates arriving afterwards restart the
        /// snapshot fetch.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            isLoaded = true;

            // Display snapshot if start fetching after view is loaded.
            if (Device is not null && Device.Snapshot == null && IsCamera)
            {
                Log.Debug($"Start retrieving device snapshot: {DiscoveryHelper.CreateDeviceLogText(Device)}");
                discoveryCameraSnapshotService.StartRetrievingSnapshotAsync(Device).CrashOnFaulted();
            }
        }

        /// <summary>
        /// Snapshot stays null after a cancel, so the next OnLoaded starts a new fetch.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;
            discoveryCameraSnapshotService.CancelRequest(Device);
        }

        /// <summary>
        /// The first matching condition wins, so the order sets precedence. Loading beats every
        /// error, certificate problems beat communication and credential errors, and codec problems
        /// rank lowest. Example: an expired certificate together with invalid credentials shows
        /// HttpsCertificateAuthorityExpired, so the HTTPS fix is offered before credentials.
        /// Unknown means no flag is set but the device is not enabled.
        /// </summary>
        private void UpdateStatus()
        {
            var status = Device.ErrorStatusDto;

            if (IsLoading)
            {
                Status = DiscoveredDeviceStatus.Communicating;
            }
            else if (status.IsCertificateAuthorityExpired)
            {
                Status = DiscoveredDeviceStatus.HttpsCertificateAuthorityExpired;
            }
            else if (status.IsCertificateNameMismatch)
            {
                Status = DiscoveredDeviceStatus.HttpsCertificateNameMismatch;
            }
            else if (status.IsCertificateError)
            {
                Status = DiscoveredDeviceStatus.HttpsCertificateNotTrusted;
            }
            else if (status.IsCommunicationError)
            {
                Status = DiscoveredDeviceStatus.CommunicationError;
            }
            else if (status.IsModelNotSupported)
            {
                Status = DiscoveredDeviceStatus.ModelNotSupported;
            }
            else if (status.HasInvalidCredentials || status.IsBruteForceProtectionTriggered)
            {
                // Brute-force lockout is shown as a credential problem, split by whether
                // authentication is plain HTTP.
                Status = HasUnencryptedAuthentication ? DiscoveredDeviceStatus.InvalidCredentialsUnencrypted : DiscoveredDeviceStatus.InvalidCredentialsEncrypted;
            }
            else if (status.IsFirmwareObsolete)
            {
                Status = DiscoveredDeviceStatus.ObsoleteFirmware;
            }
            else if (status.IsIncompatibleDevice)
            {
                Status = DiscoveredDeviceStatus.IncompatibleDevice;
            }
            else if (status.IsFaultyDevice)
            {
                Status = DiscoveredDeviceStatus.FaultyDevice;
            }
            else if (status.IsTiltOrientationNotSet)
            {
                Status = DiscoveredDeviceStatus.TiltOrientationNotSet;
            }
            else if (status.IsUnsupportedOnvifDevice)
            {
                Status = DiscoveredDeviceStatus.UnsupportedOnvifDevice;
            }
            else if (status.IsCompanionLine)
            {
                Status = DiscoveredDeviceStatus.UnsupportedCompanionLine;
            }
            else if (status.IsUserSetupRequired || !IsPasswordProtected)
            {
                // Devices without a password are also sent to root credential setup, but only when
                // no earlier problem applies.
                Status = DiscoveredDeviceStatus.SetRootCredentials;
            }
            else if (status.HasUnsupportedVideoCodec)
            {
                Status = DiscoveredDeviceStatus.UnsupportedVideoCodec;
            }
            else if (status.HasUnsupportedAudioCodec)
            {
                Status = DiscoveredDeviceStatus.UnsupportedAudioCodec;
            }
            else
            {
                Status = IsEnabled ? DiscoveredDeviceStatus.Connectable : DiscoveredDeviceStatus.Unknown;
            }

            // Set(Status) does not raise these derived flags, so they are raised here.
            OnPropertiesChanged(nameof(IsCommunicatingStatus), nameof(IsTextStatus), nameof(IsHyperlinkStatus));
        }

        /// <summary>
        /// Runs the fix that matches the current status. EditCredentials and SetTiltOrientation are
        /// called without awaiting.
        /// </summary>
        private async Task ExecuteStatusActionAsync()
        {
            Log.Debug("Executing hyperlink action for device {0} with status {1}", DisplayAddress, Status);
            switch (Status)
            {
                case DiscoveredDeviceStatus.HttpsCertificateAuthorityExpired:
                case DiscoveredDeviceStatus.HttpsCertificateNameMismatch:
                case DiscoveredDeviceStatus.HttpsCertificateNotTrusted:
                    // The shared list is passed along with this row.
                    await setConfigurationHttpsService.SetHttpsConfigurationAsync(this, this, devices);
                    break;
                case DiscoveredDeviceStatus.InvalidCredentialsEncrypted:
                case DiscoveredDeviceStatus.InvalidCredentialsUnencrypted:
                    credentialsService.EditCredentials(this, this);
                    break;
                case DiscoveredDeviceStatus.SetRootCredentials:
                    await credentialsService.SetCredentialsAsync(this, this);
                    break;
                case DiscoveredDeviceStatus.TiltOrientationNotSet:
                    tiltOrientationService.SetTiltOrientation(this, this);
                    break;

                default:
                    Log.Warn("The status does not have a correlating command: {0}", Status);
                    break;
            }
        }

        private void ExecuteHyperLinkAction(ServerId serverId, string name, string discoveryId)
        {
            // An unnamed device is opened under its main address.
            if (string.IsNullOrEmpty(name))
            {
                name = Device.DeviceConnection.MainAddress;
            }

            openTabService.OpenDeviceWebPage(serverId, name, null, Device.Model, Device.ApiMode.ToApiModeDto(), discoveryId);
        }
    }
}
