/*
 * Holds the client-side state of one camera on one server. Most properties are stored through the
 * base model's Get/Set, and a DeviceModel is paired with the camera to carry connection, product
 * type and status data. UpdateObject merges a newer CameraModel into this instance in place and
 * reports whether any compared field differed; Clone builds a fresh instance and fills it through
 * the base Update call. The camera subscribes to its current device's maintenance and network
 * status events and recomputes StatusDescription when they fire, when IsEnabled changes or when
 * the device is replaced. CameraWasRemoved resets device-related state and raises CameraDeleted.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Text;
using Telvonex.UI.Mvvm;
using CA.Core.Text.FormattingTools;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Server.UserPermission.Data;
using Client.Management.Common.Devices;
using Client.Properties;
using Client.Views.Settings.LiveViewSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
using VideoView = Client.Configuration.Cameras.CameraConfiguration.VideoView;

namespace Client.Common.Cameras.Data
{
    public class CameraModel : DatabaseModel, System.ICloneable, IComparable, IFilterable
    {
        /// <summary>
        /// Backing field for NullCamera; it is created on first access and then shared by every
        /// caller.
        /// </summary>
        private static CameraModel nullCamera;
        /// <summary>
        /// DefaultAllValues runs before any caller can touch the object, so Device, the preset
        /// lists, privileges, capabilities and recording states are non-null after construction.
        /// </summary>
        public CameraModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            DefaultAllValues(serverId);
        }

        /// <summary>
        /// Shared placeholder camera with no id, no version and the empty server id; because it is
        /// a single instance, changes made to it are seen by every user of NullCamera.
        /// </summary>
        public static CameraModel NullCamera =>
            nullCamera ??= new CameraModel(null, null, Telvonex.ClientCommunication.Servers.ServerId.Empty);

        public RecordingStates RecordingStates { get => Get<RecordingStates>(); set => Set(value); }
        /// <summary>
        /// Built anew from Name on each read, so it follows the current name but is not a stored
        /// property.
        /// </summary>
        public UI.Controls.NaturalSorting.ComparableName SortableName => new(Name);
        public string Name { get => Get<string>(); set => Set(value); }
        public string Description { get => Get<string>(); set => Set(value); }
        public VideoView VideoView { get => Get<VideoView>(); set => Set(value); }
        public int Index { get => Get<int>(); set => Set(value); }
        public bool IsRemoved { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// The setter also writes the flag into Device, so it expects Device to be non-null, as the
        /// constructor arranges.
        /// </summary>
        public bool IsPlaceholder { get => Get<bool>(); set
            {
                Set(value);
                Device.IsPlaceholder = value;
            } }
        /// <summary>
        /// The status text is recomputed here because SetStatusDescription checks IsEnabled before
        /// any device status.
        /// </summary>
        public bool IsEnabled { get => Get<bool>(); set
            {
                Set(value);
                SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);
            } }

        /// <summary>
        /// The old device is read before Set so DeviceChanged can detach this camera's handlers
        /// from it and attach them to the new one.
        /// </summary>
        public Management.Common.Devices.DeviceModel Device { get => Get<Management.Common.Devices.DeviceModel>(); set
            {
                var oldValue = Device;
                Set(value);
                DeviceChanged(this, value, oldValue);
            }
        }
        public CameraCapabilities Capabilities { get => Get<CameraCapabilities>(); set => Set(value); }
        public TotalUserCameraPrivileges UserPrivileges { get => Get<TotalUserCameraPrivileges>(); set => Set(value); }
        public IList<Preset> PtzPresets { get => Get<IList<Preset>>(); set => Set(value); }
        public IList<DigitalPreset> DigitalPtzPresets { get => Get<IList<DigitalPreset>>(); set => Set(value); }
        public int PtzPresetMaxLength { get => Get<int>(); set => Set(value); }
        public bool IsLiveViewMechanicalPtzUsed { get => Get<bool>(); set => Set(value); }
        public bool IsAutotrackingEnabled { get => Get<bool>(); set => Set(value); }
        public string StatusDescription { get => Get<string>(); set => Set(value); }
        public bool IsCameraServerDisconnected { get => Get<bool>(); set => Set(value); }
        public bool HasNoAccess { get => Get<bool>(); set => Set(value); }
        public WindowsClientApi.Common.IdDto SpeakerDeviceId { get => Get<WindowsClientApi.Common.IdDto>(); set => Set(value); }
        public SpeakerSupportDto SpeakerSupport { get => Get<SpeakerSupportDto>(); set => Set(value); }
        public Client.LiveView.CameraFeatures.CameraFeatureGroup CameraFeatures { get => Get<Client.LiveView.CameraFeatures.CameraFeatureGroup>(); set => Set(value); }

        /// <summary>
        /// IsDoorStation, IsVirtualCamera and IsDemoCamera are derived from Device.ProductType on
        /// each read and are not stored, so a change is only announced where code raises
        /// PropertyChanged by hand, as UpdateObject does for IsVirtualCamera.
        /// </summary>
        public bool IsDoorStation =>
            Device.ProductType == WindowsClientApi.DeviceHandling.Devices.ProductType.TelvonexNetworkDoorStation;

        public bool IsVirtualCamera =>
            Device.ProductType is WindowsClientApi.DeviceHandling.Devices.ProductType.VirtualCamera
                or WindowsClientApi.DeviceHandling.Devices.ProductType.VirtualCameraV3;

        public bool IsDemoCamera => Device.ProductType ==
                                    WindowsClientApi.DeviceHandling.Devices.ProductType.VirtualDevice;
        public string DisplayAddressString { get => Get<string>(); set => Set(value); }
        public string DisplayMacAddressString { get => Get<string>(); set => Set(value); }

        public string HostName { get => Get<string>(); set => Set(value); }
        public System.Windows.Media.ImageSource Snapshot { get => Get<System.Windows.Media.ImageSource>(); set => Set(value); }
        public bool HasWhitelistedHttpsCertificate { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// Returns an empty string for the empty server id instead of its text form, as for
        /// NullCamera.
        /// </summary>
        public string ServerIdString { get => ServerId != Telvonex.ClientCommunication.Servers.ServerId.Empty ? ServerId.ToString() : string.Empty; }
        public LiveViewSettings LiveViewSettings { get => Get<LiveViewSettings>(); set => Set(value); }
        public CameraMediaProfilesDto CameraMediaProfilesDtos { get => Get<CameraMediaProfilesDto>(); set => Set(value); }
        public bool IsManualRecordingRuleEnabled { get => Get<bool>(); set => Set(value); }
        public bool CreateBookmarkOnRecord { get => Get<bool>(); set => Set(value); }
        public CameraLiveViewAvailabilityDto LiveViewAvailability { get => Get<CameraLiveViewAvailabilityDto>(); set => Set(value); }
        public event EventHandler CameraDeleted;

        /// <summary>
        /// Do not call this as it should only be called by CamerasController
        /// </summary>
        public void CameraWasRemoved(bool hasNoAccess)
        {
            // Replacing Device here detaches the handlers from the old device; Name, Description,
            // Index and IsEnabled are not reset by DefaultAllValues.
            DefaultAllValues(ServerId);
            IsRemoved = true;
            HasNoAccess = hasNoAccess;
            // Raised last so handlers see IsRemoved and HasNoAccess already set.
            SendCameraDeletedEvent();
        }

        #region Overrides
        public override string ToString()
        {
            // Combines name, Id and display address; a null Id leaves the Id part empty in the
            // interpolation.
            return Txt.I($"{Name} - (Id:{Id}, Address:{DisplayAddressString})");
        }
        #endregion

        public object[] GetFilterableObjects()
        {
            // Camera text comes first, then the device's filterable values; a null VideoView adds
            // a null entry, while a null Device or a null list from it adds nothing.
            return new List<object>
                   {
                       Name,
                       Description,
                       VideoView?.Name,
                       DisplayAddressString
                   }
                    .Concat(Device?.GetFilterableObjects()?.ToList() ?? new List<object>()).ToArray();
        }

        public object Clone()
        {
            // The new instance starts with its own defaulted DeviceModel, and the base Update call
            // is then given this camera as the source.
            var clone = new CameraModel(Id, Version, ServerId);
            clone.Update(this, null, true);
            return clone;
        }

        public int CompareTo(object obj)
        {
            // Null or any non-camera object returns 1, placing this camera after it.
            if (obj is not CameraModel other)
            {
                return 1;
            }
            // Same server and same Id count as equal, including two null Ids on one server.
            if (ServerId == other.ServerId && Id == other.Id)
            {
                return 0;
            }
            // Orders by Id first, so Id 3 against Id 7 gives -1. If either Id is null, both lifted
            // comparisons are false and the order falls through to the server id text.
            if (Id > other.Id)
            {
                return 1;
            }
            if (Id < other.Id)
            {
                return -1;
            }
            // Reached when the Ids are equal on different servers or an Id is null; uses the
            // current culture's string order of the server ids.
            return string.Compare(ServerId.ToString(), other.ServerId.ToString(), StringComparison.CurrentCulture);
        }

        #region Protected Methods
        #region DatabaseObject Implementation
        #pragma warning disable CA1861
        /// <summary>
        /// Merges other into this instance in place and returns true when the base update reports
        /// true or HasChanged finds a difference. IsRemoved, HasNoAccess, HostName, Snapshot,
        /// IsAutotrackingEnabled, IsCameraServerDisconnected and LiveViewAvailability are not
        /// copied here.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            // Throws InvalidCastException if model is not a CameraModel.
            CameraModel other = (CameraModel)model;
            // HasChanged must run before the assignments below, since afterwards every compared
            // field would already equal other's.
            bool isMarkedDeleted = base.UpdateObject(other, parameter) || HasChanged(other);
            Name = other.Name;
            Description = other.Description;
            VideoView = other.VideoView;
            Index = other.Index;
            // This setter recomputes the status against the device state from before
            // Device.Update; the later explicit call refreshes it.
            IsEnabled = other.IsEnabled;
            PtzPresets = other.PtzPresets;
            DigitalPtzPresets = other.DigitalPtzPresets;
            PtzPresetMaxLength = other.PtzPresetMaxLength;
            IsLiveViewMechanicalPtzUsed = other.IsLiveViewMechanicalPtzUsed;
            LiveViewSettings = other.LiveViewSettings;
            CameraMediaProfilesDtos = other.CameraMediaProfilesDtos;
            IsManualRecordingRuleEnabled = other.IsManualRecordingRuleEnabled;
            CreateBookmarkOnRecord = other.CreateBookmarkOnRecord;
            HasWhitelistedHttpsCertificate = other.HasWhitelistedHttpsCertificate;
            // Recording states are copied field by field into this camera's existing
            // RecordingStates object instead of replacing it; a null source leaves them unchanged.
            if(other.RecordingStates != null)
            {
                RecordingStates.ManualRecordingState = other.RecordingStates.ManualRecordingState;
                RecordingStates.ContinuousRecordingState = other.RecordingStates.ContinuousRecordingState;
                RecordingStates.MotionRecordingState = other.RecordingStates.MotionRecordingState;
                RecordingStates.ObjectDetectionRecordingState = other.RecordingStates.ObjectDetectionRecordingState;
                RecordingStates.ActionRuleRecordingState = other.RecordingStates.ActionRuleRecordingState;
            }
            // Copies device data into the existing DeviceModel, so the status event subscriptions
            // made in DeviceChanged stay in place.
            Device.Update(other.Device);
            if (other.Capabilities != null)
            {
                // Capabilities and privileges are cloned so this camera does not share those
                // objects with other; a null source keeps the current value.
                Capabilities = (CameraCapabilities)other.Capabilities.Clone();
            }
            if (other.UserPrivileges != null)
            {
                UserPrivileges = (TotalUserCameraPrivileges)other.UserPrivileges.Clone();
            }
            // Runs after both IsEnabled and Device.Update so the text uses the merged enable flag
            // and device status.
            SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);
            SpeakerDeviceId = other.SpeakerDeviceId;
            SpeakerSupport = other.SpeakerSupport;
            CameraFeatures = other.CameraFeatures;
            // The address branch is chosen by other's product type, while the values are read from
            // the just-updated Device.
            if (other.IsVirtualCamera)
            {
                DisplayAddressString = Device.DisplayAddress.ToString();
                // IsVirtualCamera is computed, so its change is announced by hand;
                // DisplayMacAddressString keeps its previous value in this branch.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsVirtualCamera)));
            }
            else if (other.IsDemoCamera)
            {
                // Demo devices show no address and the fixed demo MAC text.
                DisplayAddressString = string.Empty;
                DisplayMacAddressString = DemoDeviceConstants.MacAddress;
            }
            else
            {
                // Builds a link name from the display address, the main port and whether the
                // protocol is HTTPS.
                DisplayAddressString = HyperlinkFormat.LinkName(Device.DisplayAddress.ToString(), Device.DeviceConnection.MainPort, Device.DeviceConnection.Protocol == DeviceProtocol.Https);
                DisplayMacAddressString = Device.MacAddress;
            }
            // Set after Device.Update, so the value this setter writes into Device is the last one
            // written in this method.
            IsPlaceholder = other.IsPlaceholder;
            #pragma warning restore CA1861
            return isMarkedDeleted;
        }

        #endregion
        #endregion
        #region Private Methods

        /// <summary>
        /// Compares only the fields listed here; differences in Capabilities, UserPrivileges,
        /// RecordingStates, Device, CameraFeatures or IsPlaceholder alone leave the result false.
        /// Both preset lists must be non-null for SequenceEqual, and SpeakerDeviceId,
        /// SpeakerSupport, LiveViewSettings and CameraMediaProfilesDtos use their types' !=
        /// operator.
        /// </summary>
        private bool HasChanged(CameraModel other)
        {
            return
                other.Name != Name ||
                other.Index != Index ||
                other.SpeakerDeviceId != SpeakerDeviceId ||
                other.SpeakerSupport != SpeakerSupport ||
                other.Description != Description ||
                other.VideoView?.Token != VideoView?.Token ||
                other.VideoView?.Name != VideoView?.Name ||
                other.IsEnabled != IsEnabled ||
                other.IsLiveViewMechanicalPtzUsed != IsLiveViewMechanicalPtzUsed ||
                !other.PtzPresets.SequenceEqual(PtzPresets) ||
                !other.DigitalPtzPresets.SequenceEqual(DigitalPtzPresets) ||
                other.PtzPresetMaxLength != PtzPresetMaxLength ||
                other.LiveViewSettings != LiveViewSettings ||
                other.CameraMediaProfilesDtos != CameraMediaProfilesDtos ||
                other.IsManualRecordingRuleEnabled != IsManualRecordingRuleEnabled ||
                other.CreateBookmarkOnRecord != CreateBookmarkOnRecord ||
                other.HasWhitelistedHttpsCertificate != HasWhitelistedHttpsCertificate;
        }

        /// <summary>
        /// Setting Device first hooks its status events and computes the status text; name,
        /// description, index and the enable flag are untouched. Media profiles become null, while
        /// the other objects and lists get fresh empty instances.
        /// </summary>
        private void DefaultAllValues(ServerId serverId)
        {
            Device = new Management.Common.Devices.DeviceModel(null, null, serverId);
            UserPrivileges = new TotalUserCameraPrivileges();
            Capabilities = new CameraCapabilities();
            RecordingStates = new RecordingStates();
            IsLiveViewMechanicalPtzUsed = true;
            PtzPresets = new List<Preset>();
            DigitalPtzPresets = new List<DigitalPreset>();
            PtzPresetMaxLength = 0;
            LiveViewSettings = new LiveViewSettings();
            CameraMediaProfilesDtos = null;
            IsManualRecordingRuleEnabled = false;
            CreateBookmarkOnRecord = false;
        }

        private void SendCameraDeletedEvent()
        {
            // Passes null instead of EventArgs.Empty, so handlers must not read e.
            CameraDeleted?.Invoke(this, null);
        }

        #region Model observers

        /// <summary>
        /// Both device status events lead to the same recomputation from the device's current
        /// maintenance and network status.
        /// </summary>
        private void Device_NetworkStatusUpdated(object sender, EventArgs e)
        {
            SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);
        }

        private void Device_MaintenanceStatusUpdated(object sender, EventArgs e)
        {
            SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);
        }

        /// <summary>
        /// Setting the same device again first removes and then re-adds the handlers, leaving one
        /// subscription each. A null new device leaves no handlers and keeps the previous status
        /// text.
        /// </summary>
        private static void DeviceChanged(CameraModel camera, Management.Common.Devices.DeviceModel newDevice, Management.Common.Devices.DeviceModel oldDevice)
        {
            if (oldDevice != null)
            {
                oldDevice.MaintenanceStatusUpdated -= camera.Device_MaintenanceStatusUpdated;
                oldDevice.NetworkStatusUpdated -= camera.Device_NetworkStatusUpdated;
            }
            if (newDevice != null)
            {
                newDevice.MaintenanceStatusUpdated += camera.Device_MaintenanceStatusUpdated;
                newDevice.NetworkStatusUpdated += camera.Device_NetworkStatusUpdated;
                camera.SetStatusDescription(newDevice.MaintenanceStatus, newDevice.NetworkStatus);
            }
        }

        /// <summary>
        /// Picks one text by priority: disabled first, then maintenance, then the listed network
        /// errors in order, else OK. An enabled camera that is in maintenance and not accessible
        /// shows the maintenance text; any network status not named here shows OK.
        /// </summary>
        private void SetStatusDescription(MaintenanceStatus maintenanceStatus, NetworkStatus networkStatus)
        {
            if (!IsEnabled)
            {
                StatusDescription = Resources.Disabled;
            }
            else if (maintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                StatusDescription = Resources.Device_StatusDescription_InMaintenance;
            }
            else if (networkStatus == NetworkStatus.CredentialsMismatch)
            {
                StatusDescription = Resources.Device_StatusDescription_CredentialsMismatch;
            }
            else if (networkStatus == NetworkStatus.DigestError)
            {
                StatusDescription = Resources.Device_StatusDescription_DigestError;
            }
            else if (networkStatus == NetworkStatus.HttpFailed)
            {
                StatusDescription = Resources.Device_StatusDescription_HttpFailed;
            }
            else if (networkStatus == NetworkStatus.NotAccessible)
            {
                StatusDescription = Resources.Device_StatusDescription_NotAccessible;
            }
            else if (networkStatus == NetworkStatus.BruteForceProtectionTriggered)
            {
                StatusDescription = Resources.BruteForceProtectionTriggered_Status;
            }
            else if (networkStatus == NetworkStatus.RequiresRootSetup)
            {
                StatusDescription = Resources.Device_StatusDescription_RequiresRootSetup;
            }
            else if (networkStatus == NetworkStatus.UnsupportedVideoCodec)
            {
                StatusDescription = Resources.Device_StatusDescription_UnsupportedVideoCodec;
            }
            else if (networkStatus == NetworkStatus.UnsupportedAudioCodec)
            {
                StatusDescription = Resources.Device_StatusDescription_UnsupportedAudioCodec;
            }
            else
            {
                StatusDescription = Resources.OK;
            }
        }
        #endregion

        #endregion
    }
}
