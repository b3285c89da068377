/*
 * Backs a dialog that edits one or more camera configurations at once and writes the accepted
 * values back into the given camera DTOs. The constructor loads the editable fields from the
 * cameras; when several cameras disagree on a field, that field shows a shared "---" marker (or
 * null for the enabled flag and video view) and is skipped when saving. Validators are registered
 * with conditions, so a field is checked only while it is editable and not showing the marker. On
 * OK, a duplicate-name check against the camera cache may ask the user to confirm, and then
 * UpdateCameras applies only the fields that differ and sets HasPendingChanges for the caller.
 */
namespace Client.Configuration.Cameras.CameraConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Contracts;
    using Telvonex.Net;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using CA.Core.FeatureToggling;
    using CA.Core.Net;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Telemetering;
    using Client.Common.UI;
    using Client.Common.UI.Controls.SecurePassword;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Cameras.CameraConfiguration.Validators;
    using Client.Properties;
    using Convert = Private.Convert;

    public class CameraDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Shown in a text field when the selected cameras hold different values for it; any field
        /// still equal to this marker is left untouched on save.
        /// </summary>
        private const string DifferenceMarker = "---";

        private readonly IViewService viewService;

        private readonly ICameraCacheService cameraCacheService;

        private readonly IDevelopmentFeatures developmentFeatures;

        public CameraDialogViewModel(IEnumerable<WindowsClientApi.Video.Cameras.CameraConfigDto> cameras, IReadOnlyList<VideoView> videoViews)
            : this(cameras, videoViews, ServiceLocator.Get<IViewService>(), ServiceLocator.Get<ICameraCacheService>(), ServiceLocator.Get<IDevelopmentFeatures>())
        {
        }

        public CameraDialogViewModel(
            IEnumerable<WindowsClientApi.Video.Cameras.CameraConfigDto> cameras,
            IReadOnlyList<VideoView> videoViews,
            IViewService viewService,
            ICameraCacheService cameraCacheService,
            IDevelopmentFeatures developmentFeatures)
        {
            // Every later step reads the first or only camera and its DeviceConnection, so an
            // empty set or a camera without a connection is rejected here.
            Parameter.Requires(cameras != null && cameras.Any());
            Parameter.Requires(cameras.All(x => x.DeviceConnection != null));

            this.viewService = viewService;
            this.cameraCacheService = cameraCacheService;
            this.developmentFeatures = developmentFeatures;

            // VideoViews and Cameras must be assigned before UpdateProperties, which reads both to
            // fill the fields and match the stored video view.
            this.VideoViews = videoViews;
            this.Cameras = cameras;

            this.Title = Resources.CameraDialog_EditTitle;

            this.ConfigureValidators();
            this.InitializeSecurePasswordBox();
            this.UpdateProperties();
        }

        public string Title
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public bool? IsEnabled
        {
            get => this.Get<bool?>();
            set => this.Set(value);
        }

        public string Name
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Description
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Address
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Port
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public VideoView SelectedVideoView
        {
            get => this.Get<VideoView>();
            set => this.Set(value);
        }

        public IReadOnlyList<VideoView> VideoViews { get; set; }

        public string Username
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }

        /// <summary>
        /// Cameras is an IEnumerable, so each Count() here and in the other properties enumerates
        /// it again.
        /// </summary>
        public bool AllowEditName => this.Cameras.Count() == 1;

        /// <summary>
        /// True only if no camera has the not-applicable main address or the demo MAC address.
        /// </summary>
        public bool NonVirtualCamera => this.Cameras.All(camera => camera.DeviceConnection.MainAddress != Resources.VirtualCamera_NotApplicable && camera.MacAddress != DemoDeviceConstants.MacAddress);

        public bool AllowEditAddress =>
            this.Cameras.Count() == 1 && this.NonVirtualCamera && this.AllowEditConnectionInfo;

        /// <summary>
        /// The lambda ignores its camera, so this is true when NonVirtualCamera holds and the
        /// development feature allows connection editing.
        /// </summary>
        public bool AllowEditPort => this.Cameras.All(camera => this.NonVirtualCamera) && this.AllowEditConnectionInfo;

        public bool AllowEditConnectionInfo => this.developmentFeatures.AllowEditCameraConnectionConfiguration;
    
        /// <summary>
        /// The channel list is shown for a single camera when there is a real choice, or when the
        /// current selection is missing or no longer matches any listed view, so the user must pick
        /// one.
        /// </summary>
        public bool ShouldShowVideoViews
            => this.Cameras.Count() == 1 && this.VideoViews != null && (this.VideoViews.Count > 1 || this.SelectedVideoViewInvalid());

        internal IEnumerable<WindowsClientApi.Video.Cameras.CameraConfigDto> Cameras { get; }

        internal bool HasPendingChanges { get; private set; }

        protected override bool OnOk()
        {
            var cancelDuplicateSave = false;

            // Name editing needs exactly one camera, so in practice this loop runs once; the name
            // counts as a duplicate when another cached camera on the same server already uses it.
            foreach (var serverId in this.Cameras.Select(i => i.ServerId).Distinct())
            {
                if (this.AllowEditName)
                {
                    var cachedNames = this.cameraCacheService.CameraList
                        .Where(camera => (Guid)camera.ServerId == serverId && camera.Name == this.Name)
                        .Select(camera => camera.Id);
                    var camerasIds = this.Cameras.Select(camera => camera.Id);
                    // Removing the edited cameras' own ids keeps a camera from clashing with
                    // itself when its name is unchanged.
                    var cachedNamesEqualToCamerasIds = cachedNames.Except(camerasIds);

                    if (cachedNamesEqualToCamerasIds.Any())
                    {
                        // The question is asked at most once; a Yes sets the flag, saving goes on,
                        // and later servers are not asked again.
                        if (!cancelDuplicateSave)
                        {
                            cancelDuplicateSave = this.viewService.ShowMessageBoxWithTelemetry(
                                this,
                                Regex.Unescape(Resources.CameraDialog_NonUniqueName),
                                this.Title,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning,
                                UserInteractionTelemetryResources.CameraNameNotUnique)
                                == MessageBoxResult.Yes;
                        }

                        if (!cancelDuplicateSave)
                        {
                            // A No leaves every camera unchanged and reports to the base dialog
                            // that OK was not accepted.
                            return false;
                        }
                    }
                }
            }

            // update pending changes flag for properties to be persisted by the caller
            this.HasPendingChanges = this.UpdateCameras();

            return true;
        }

        /// <summary>
        /// Applies each dialog field to every camera where it differs and returns whether anything
        /// was changed. IsEnabled null or a field equal to DifferenceMarker means "mixed, keep each
        /// camera's value".
        /// </summary>
        private bool UpdateCameras()
        {
            var changed = false;

            foreach (var c in this.Cameras)
            {
                if (this.IsEnabled != null && c.IsEnabled != this.IsEnabled)
                {
                    c.IsEnabled = (bool)this.IsEnabled;
                    changed = true;
                }

                // Name and address are written only when a single camera is edited, matching the
                // fields' editability.
                if (this.AllowEditName)
                {
                    if (this.Name != DifferenceMarker && c.Name != this.Name)
                    {
                        c.Name = this.Name;
                        changed = true;
                    }

                    if (this.Address != DifferenceMarker && c.DeviceConnection.MainAddress != this.Address)
                    {
                        // The address form picks the communication mode: a bare IP gives FixedIp;
                        // an http, https or rtsp URL gives CustomAddress for ONVIF cameras or a
                        // scheme-stripped Hostname otherwise; anything else is stored as a plain
                        // hostname.
                        if (IPAddressHelper.IsIpAddress(this.Address))
                        {
                            c.DeviceConnection.IpAddress = this.Address;
                            c.DeviceConnection.CommunicationMode = WindowsClientApi.DeviceHandling.Devices.CommunicationMode.FixedIp;
                        }
                        else if (UriHelper.HasScheme(this.Address, ["http", "https", "rtsp"]))
                        {
                            if (c.ApiModeDto == WindowsClientApi.DeviceHandling.Devices.ApiModeDto.Onvif)
                            {
                                c.DeviceConnection.CustomAddress = this.Address;
                                c.DeviceConnection.CommunicationMode = WindowsClientApi.DeviceHandling.Devices.CommunicationMode.CustomAddress;
                            }
                            else
                            {
                                // Only http and https set the protocol; an rtsp URL keeps the
                                // camera's current protocol.
                                if (UriHelper.HasScheme(this.Address, ["https"]))
                                {
                                    c.DeviceConnection.Protocol = WindowsClientApi.DeviceHandling.Devices.DeviceProtocol.Https;
                                }

                                if (UriHelper.HasScheme(this.Address, ["http"]))
                                {
                                    c.DeviceConnection.Protocol = WindowsClientApi.DeviceHandling.Devices.DeviceProtocol.Http;
                                }

                                c.DeviceConnection.Hostname = UriHelper.RemoveProtocol(UriHelper.CleanUpAddress(this.Address));
                                c.DeviceConnection.CommunicationMode = WindowsClientApi.DeviceHandling.Devices.CommunicationMode.Hostname;
                            }
                        }
                        else
                        {
                            c.DeviceConnection.Hostname = this.Address;
                            c.DeviceConnection.CommunicationMode = WindowsClientApi.DeviceHandling.Devices.CommunicationMode.Hostname;
                        }

                        changed = true;
                    }
                }

                if (this.Description != DifferenceMarker && c.Description != this.Description)
                {
                    c.Description = this.Description;
                    changed = true;
                }

                if (this.AllowEditPort && this.Port != DifferenceMarker)
                {
                    // An empty or non-numeric entry parses to -1, which differs from any stored
                    // port and is written as such.
                    var port = ParseInt(this.Port);
                    if (port != c.DeviceConnection.MainPort)
                    {
                        // 443, or a camera already using HTTPS, keeps HTTPS. Every other port is
                        // stored as the HTTP port and forces HTTP.
                        if (port == 443 || c.DeviceConnection.Protocol == WindowsClientApi.DeviceHandling.Devices.DeviceProtocol.Https)
                        {
                            c.DeviceConnection.HttpsPort = port;
                            c.DeviceConnection.Protocol = WindowsClientApi.DeviceHandling.Devices.DeviceProtocol.Https;
                        }
                        else
                        {
                            c.DeviceConnection.HttpPort = port;
                            c.DeviceConnection.Protocol = WindowsClientApi.DeviceHandling.Devices.DeviceProtocol.Http;
                        }

                        changed = true;
                    }
                }

                // A changed username marks the credentials as changed so the caller knows to
                // persist them.
                if (this.Username != DifferenceMarker && c.DeviceCredentialsDto.Username != this.Username)
                {
                    c.DeviceCredentialsDto.Username = this.Username;
                    c.IsCredentialsChanged = true;
                    changed = true;
                }

                // The box starts with a dummy password; once the user types, the entered password
                // is applied to every selected camera.
                if (!this.SecurePasswordBoxViewModel.IsShowingDummyPassword)
                {
                    c.DeviceCredentialsDto.Password = this.SecurePasswordBoxViewModel.Password;
                    c.IsCredentialsChanged = true;
                    changed = true;
                }

                // Video views are compared by token; a null selection, which is the case for mixed
                // cameras, keeps each camera's view.
                if (this.SelectedVideoView != null && c.VideoView?.Token != this.SelectedVideoView?.Token)
                {
                    c.VideoView = Convert.ToVideoViewDto(this.SelectedVideoView);
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Fills the dialog fields from the cameras. A single camera's values are copied directly;
        /// for several cameras each field holds the common value or the marker.
        /// </summary>
        private void UpdateProperties()
        {
            if (this.Cameras.Count() == 1)
            {
                var c = this.Cameras.Single();

                this.IsEnabled = c.IsEnabled;
                this.Name = c.Name;
                this.Description = c.Description;
                this.Address = c.DeviceConnection.MainAddress;
                // Invariant culture keeps the port string free of group separators so ParseInt can
                // read it back.
                this.Port = c.DeviceConnection.MainPort.ToString(CultureInfo.InvariantCulture);
                this.Username = c.DeviceCredentialsDto.Username;
                this.SelectedVideoView = this.TryGetSelectedVideoView(c.VideoView);
            }
            else
            {
                this.IsEnabled = this.GetDifferenceMarkerOrValue(nameof(this.IsEnabled), default(bool?));
                this.Name = this.GetDifferenceMarkerOrValue(nameof(this.Name), DifferenceMarker);
                this.Address = this.GetDifferenceMarkerOrValue(nameof(this.Address), DifferenceMarker);
                this.Description = this.GetDifferenceMarkerOrValue(nameof(this.Description), DifferenceMarker);
                this.Port = this.GetDifferenceMarkerOrValue(nameof(this.Port), DifferenceMarker);
                this.Username = this.GetDifferenceMarkerOrValue(nameof(this.Username), DifferenceMarker);
                this.SelectedVideoView = this.GetDifferenceMarkerOrValue(nameof(this.SelectedVideoView), default(VideoView));
            }
        }

        /// <summary>
        /// Returns the first camera's value when all cameras share it, otherwise differenceMarker.
        /// The result is cast through object to T, so T must match the selected property's type, as
        /// in the calls above. Example: ports 80 and 80 give "80"; ports 80 and 8080 give "---".
        /// </summary>
        private T GetDifferenceMarkerOrValue<T>(string propertyName, T differenceMarker)
        {
            switch (propertyName)
            {
                case nameof(this.Name):
                    return this.Cameras.Select(x => x.Name).Distinct().Count() <= 1 ? (T)(object)this.Cameras.First().Name : differenceMarker;
                case nameof(this.Port):
                    return this.Cameras.Select(x => x.DeviceConnection.MainPort).Distinct().Count() <= 1
                        ? (T)(object)this.Cameras.First().DeviceConnection.MainPort.ToString(CultureInfo.InvariantCulture)
                        : differenceMarker;
                case nameof(this.IsEnabled):
                    return this.Cameras.Select(x => x.IsEnabled).Distinct().Count() <= 1 ? (T)(object)this.Cameras.First().IsEnabled : differenceMarker;
                case nameof(this.Description):
                    return this.Cameras.Select(x => x.Description).Distinct().Count() <= 1 ? (T)(object)this.Cameras.First().Description : differenceMarker;
                case nameof(this.Address):
                    return this.Cameras.Select(x => x.DeviceConnection.MainAddress).Distinct().Count() <= 1 ? (T)(object)this.Cameras.First().DeviceConnection.MainAddress : differenceMarker;
                case nameof(this.Username):
                    return this.Cameras.Select(x => x.DeviceCredentialsDto.Username).Distinct().Count() <= 1 ? (T)(object)this.Cameras.First().DeviceCredentialsDto.Username : differenceMarker;
                case nameof(this.SelectedVideoView):
                    // Distinct here compares the VideoViewDto objects with the default equality
                    // comparer, and a shared view that is not in VideoViews still yields null.
                    return this.Cameras.Select(x => x.VideoView).Distinct().Count() <= 1 ? (T)(object)this.TryGetSelectedVideoView(this.Cameras.First().VideoView) : differenceMarker;
                default:
                    // Only the property names used by UpdateProperties are supported.
                    throw new ArgumentException($"Invalid propertyName: {propertyName}");
            }
        }
        /// <summary>
        /// Each rule is checked only while its condition holds, so hidden, read-only or marker
        /// fields never block OK.
        /// </summary>
        private void ConfigureValidators()
        {
            this.RegisterValidators(() => this.Name, () => this.AllowEditName && this.Name != DifferenceMarker,
                new TextValidator(Resources.ValidationRuleMessage_EnterName));
            
            this.RegisterValidators(() => this.Address, () => this.AllowEditAddress && this.Address != DifferenceMarker,
                new AddressValidator());

            // Address carries two rules: its form must be valid, and it must not contain a port,
            // which has its own field.
            this.RegisterValidators(() => this.Address, () => this.AllowEditAddress && this.Address != DifferenceMarker,
                new UriHasNoPortValidationRule(Resources.ValidationRuleMessage_NoPort));

            this.RegisterValidators(() => this.Port, () => this.AllowEditPort && this.Port != DifferenceMarker,
                new PortValidator());

            // While the channel list is visible a channel must be chosen.
            this.RegisterValidators(() => this.SelectedVideoView, () => this.ShouldShowVideoViews,
                new NotNullValidator(Resources.CameraDialog_ChannelNotSelected));

            // Username is checked whenever it holds a real value, including when several cameras
            // share it.
            this.RegisterValidators(() => this.Username, () => this.Username != DifferenceMarker,
                new UserNameValidator(true, false));
        }

        /// <summary>
        /// Converts the stored DTO and returns it only if the same view is among VideoViews, so the
        /// selection always refers to a listed item; otherwise null, which makes
        /// SelectedVideoViewInvalid true.
        /// </summary>
        private VideoView TryGetSelectedVideoView(WindowsClientApi.Video.Cameras.VideoViewDto videoViewDto)
        {
            if (videoViewDto == null)
            {
                return null;
            }

            var videoView = Convert.ToVideoView(videoViewDto);
            if (!this.VideoViews.Contains(videoView))
            {
                return null;
            }

            return videoView;
        }

        private void InitializeSecurePasswordBox()
        {
            // The password box opens with a dummy password, so an existing password is replaced
            // only if the user enters a new one.
            this.SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword),
                Resources.ValidationRuleMessage_EnterPassword)
            {
                IsShowingDummyPassword = true,
                IsEnabled = true
            };
        }

        private bool SelectedVideoViewInvalid()
        {
            // Invalid when nothing with a token is selected or no listed view carries the selected
            // token.
            return this.SelectedVideoView?.Token == null || this.VideoViews.All(videoView => videoView.Token != this.SelectedVideoView?.Token);
        }

        /// <summary>
        /// Returns the parsed value or -1: "554" gives 554, while "", null or "abc" give -1.
        /// </summary>
        private static int ParseInt(string text)
        {
            if (!string.IsNullOrEmpty(text) && int.TryParse(text, out var number))
            {
                return number;
            }

            return -1;
        }
    }
}
