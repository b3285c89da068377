/*
 * Models one camera for the client as a bindable dependency object: name, source, index, enabled
 * and removed state, its DeviceDO, capabilities, user privileges, PTZ presets, recording states
 * and a computed status text. The status text is recomputed when IsEnabled changes, when Device is
 * replaced, and when the current device raises a maintenance or network status update;
 * DeviceChanged moves that subscription from the old device to the new one. UpdateObject copies
 * another CameraDO's data into this one, updating the existing device in place and cloning
 * capabilities and privileges. CameraWasRemoved resets the camera to defaults and raises
 * CameraDeleted, and CompareTo orders cameras by database id, then server id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CA.Core.Text.FormattingTools;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Server.UserPermission.Data;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Common;
using System.Diagnostics.CodeAnalysis;

namespace Client.Common.Cameras.Data
{
    /// <summary>This class is used to model a camera.</summary>
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes", Justification = "Can't override Equals since two dependency objects can't be equal")]
    public class CameraDO : DbDo, ICloneable, IComparable, IFilterable
    {
        /// <summary>
        /// Backing field for NullCamera; null until that property is first read.
        /// </summary>
        private static CameraDO nullCamera;
        /// <summary>
        /// Gets a unique camera server instance.
        /// </summary>
        public static CameraDO NullCamera
        {
            get
            {
                // Created on first access with no id, no version and an empty server id, then
                // shared by every caller.
                if (nullCamera == null)
                    nullCamera = new CameraDO(null, null, ServerId.Empty);
                return nullCamera;
            }
        }

        /// <summary>Initializes an instance of <see cref="CameraDO" />.</summary>
        /// <param name="id">The database id.</param>
        /// <param name="version">The database version.</param>
        /// <param name="serverId">The server id.</param>
        public CameraDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            // Defaults are set first, so Device, Capabilities, UserPrivileges, RecordingStates and
            // PtzPresetNames are set right after construction. Assigning Device here already runs
            // DeviceChanged and computes the first StatusDescription.
            DefaultAllValues();
            // An empty handler is attached so SendCameraDeletedEvent can invoke the event without
            // a null check, even when nobody has subscribed.
            CameraDeleted += delegate { };
        }

        /// <summary>Event raised when the camera is deleted.</summary>
        public event EventHandler CameraDeleted;

        #region Properties
        /// <summary>Gets or sets the manual recording state.</summary>
        public RecordingStatesDO RecordingStates
        {
            get { return (RecordingStatesDO)GetValue(RecordingStatesProperty); }
            set { SetValue(RecordingStatesProperty, value); }
        }

        public static readonly DependencyProperty RecordingStatesProperty =
            DependencyProperty.Register("RecordingStates",
                typeof(RecordingStatesDO), typeof(CameraDO));

        /// <summary>Gets a <see cref="ComparableName"/> object used for sorting.</summary>
        public ComparableName SortableName
        {
            // A new ComparableName is built from the current Name on every read; nothing is
            // cached.
            get { return new ComparableName(Name); }
        }

        /// <summary>Gets or sets the name.</summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(CameraDO));

        /// <summary>Gets or sets the video source.</summary>
        public int VideoSource
        {
            get { return (int)GetValue(VideoSourceProperty); }
            set { SetValue(VideoSourceProperty, value); }
        }
        public static readonly DependencyProperty VideoSourceProperty =
            DependencyProperty.Register("VideoSource", typeof(int), typeof(CameraDO));

        /// <summary>Gets or sets the index.</summary>
        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register("Index", typeof(int), typeof(CameraDO));

        /// <summary>Gets or sets whether the camera has been removed.</summary>
        public bool IsRemoved
        {
            get { return (bool)GetValue(IsRemovedProperty); }
            set { SetValue(IsRemovedProperty, value); }
        }
        public static readonly DependencyProperty IsRemovedProperty =
            DependencyProperty.Register("IsRemoved",
                typeof(bool), typeof(CameraDO));

        /// <summary>Gets or sets whether the camera is enabled.</summary>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }
        /// <summary>
        /// Defaults to true, and each change runs IsEnabledStatusChanged to refresh the status
        /// text.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled",
                typeof(bool), typeof(CameraDO),
                new PropertyMetadata(true, IsEnabledStatusChanged));

        private static void IsEnabledStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The status text is recomputed from the current device's statuses because a disabled
            // camera shows the disabled text whatever those statuses are.
            var cameraDO = d as CameraDO;
            cameraDO.SetStatusDescription(cameraDO.Device.MaintenanceStatus, cameraDO.Device.NetworkStatus);
        }

        /// <summary>Gets or sets the associated <see cref="DeviceDO" />.</summary>
        public DeviceDO Device
        {
            get { return (DeviceDO)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device",
                typeof(DeviceDO), typeof(CameraDO),
                new PropertyMetadata(DeviceChanged));

        /// <summary>
        /// Keeps the status subscriptions on one device. Handlers are removed from the previous
        /// device, if there was one, and added to the new one, so a replaced device no longer
        /// updates this camera and the handlers are not attached twice. The status text is then
        /// recomputed for the new device.
        /// </summary>
        private static void DeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cameraDO = d as CameraDO;
            var oldDevice = e.OldValue as DeviceDO;
            if (oldDevice != null)
            {
                oldDevice.MaintenanceStatusUpdated -= cameraDO.Device_MaintenanceStatusUpdated;
                oldDevice.NetworkStatusUpdated -= cameraDO.Device_NetworkStatusUpdated;
            }

            cameraDO.Device.MaintenanceStatusUpdated += cameraDO.Device_MaintenanceStatusUpdated;
            cameraDO.Device.NetworkStatusUpdated += cameraDO.Device_NetworkStatusUpdated;
            cameraDO.SetStatusDescription(cameraDO.Device.MaintenanceStatus, cameraDO.Device.NetworkStatus);
        }

        /// <summary>
        /// Hyperlink formatted and possibly customized meta-data.
        /// The hyper-link can be used to navigate to DeviceSettingsView.
        /// </summary>
        public string LinkAddress
        {
            get
            {
                // Built on each read from the current Device address and port.
                // DisplayAddressString takes the same inputs but calls HyperlinkFormat.LinkName
                // instead.
                return HyperlinkFormat.LinkAddress(Device.Address.ToString(), Device.Port);
            }
        }

        /// <summary>
        /// Hyperlink used to navigate to DeviceSettingsView.
        /// </summary>
        public String DisplayAddressString
        {
            get
            {
                return HyperlinkFormat.LinkName(Device.Address.ToString(), Device.Port);
            }
        }

        /// <summary>Gets or sets the <see cref="CameraCapabilitiesDO" /> info.</summary>
        public CameraCapabilitiesDO Capabilities
        {
            get { return (CameraCapabilitiesDO)GetValue(CapabilitiesProperty); }
            set { SetValue(CapabilitiesProperty, value); }
        }
        public static readonly DependencyProperty CapabilitiesProperty =
            DependencyProperty.Register("Capabilities",
                typeof(CameraCapabilitiesDO), typeof(CameraDO));

        /// <summary>
        /// Gets or sets the users total privileges on the device.
        /// </summary>
        public TotalUserCameraPrivilegesDO UserPrivileges
        {
            get { return (TotalUserCameraPrivilegesDO)GetValue(UserPrivilegesProperty); }
            set { SetValue(UserPrivilegesProperty, value); }
        }
        public static readonly DependencyProperty UserPrivilegesProperty =
            DependencyProperty.Register("UserPrivileges",
                typeof(TotalUserCameraPrivilegesDO), typeof(CameraDO));

        /// <summary>
        /// Gets or sets the names of the PTZ presets.
        /// </summary>
        public IList<String> PtzPresetNames
        {
            get { return (IList<String>)GetValue(PtzPresetNamesProperty); }
            set { SetValue(PtzPresetNamesProperty, value); }
        }
        public static readonly DependencyProperty PtzPresetNamesProperty =
            DependencyProperty.Register("PtzPresetNames",
                typeof(IList<String>), typeof(CameraDO));

        /// <summary>
        /// This is used to store the preferences for how Mechanical PTZ cameras are moved.
        /// </summary>
        public bool IsLiveViewMechanicalPtzUsed
        {
            get { return (bool)GetValue(IsLiveViewMechanicalPtzUsedProperty); }
            set { SetValue(IsLiveViewMechanicalPtzUsedProperty, value); }
        }
        public static readonly DependencyProperty IsLiveViewMechanicalPtzUsedProperty =
            DependencyProperty.Register("IsLiveViewMechanicalPtzUsed",
                typeof(bool), typeof(CameraDO));

        /// <summary>
        /// Is a string describing the camera's status.
        /// </summary>
        public string StatusDescription
        {
            get { return (string)GetValue(StatusDescriptionProperty); }
            // The setter is private, so StatusDescription is written only by SetStatusDescription.
            private set { SetValue(StatusDescriptionProperty, value); }
        }
        public static readonly DependencyProperty StatusDescriptionProperty =
            DependencyProperty.Register("StatusDescription",
                typeof(string), typeof(CameraDO));

        /// <summary>
        /// Gets whether the camera has been marked with the camera manager that it has no access to the camera.
        /// </summary>
        public bool HasNoAccess { get; set; }

        /// <summary>
        /// Gets or sets whether the camera is disconnected from its server.
        /// </summary>
        public bool IsCameraServerDisconnected
        {
            get { return (bool)GetValue(IsCameraServerDisconnectedProperty); }
            set { SetValue(IsCameraServerDisconnectedProperty, value); }
        }
        public static readonly DependencyProperty IsCameraServerDisconnectedProperty =
            DependencyProperty.Register("IsCameraServerDisconnected",
                typeof(bool), typeof(CameraDO));

        /// <summary>
        /// Gets or sets the rotation of the camera.
        /// </summary>
        public int ImageRotation { get; set; }

        /// <summary>
        /// Speaker device id stored as an IdDto dependency property; UpdateObject copies the
        /// reference from the source camera.
        /// </summary>
        public static readonly DependencyProperty SpeakerDeviceIdProperty =
            DependencyProperty.Register("SpeakerDeviceId",
                typeof (IdDto), typeof (CameraDO));

        public IdDto SpeakerDeviceId
        {
            get { return (IdDto) GetValue(SpeakerDeviceIdProperty); }
            set { SetValue(SpeakerDeviceIdProperty, value); }
        }

        /// <summary>
        /// Gets whether the camera is a DoorStation.
        /// </summary>
        public bool IsDoorStation
        {
            // Evaluated on each read against the current Device's ProductType.
            get { return Device.ProductType == ProductType.DoorStation; }
        }

        public string ServerIdString
        {
            get 
            { 
                // An empty server id is shown as an empty string rather than in its ToString form.
                if (ServerId != ServerId.Empty)
                {
                    return ServerId.ToString();
                }
                else
                {
                    return string.Empty;
                } 
            }
        }
        #endregion

        /// <summary>
        /// Copies another camera's state into this instance after the base class has copied its own
        /// part. Simple values and the PtzPresetNames list are assigned by reference. Recording
        /// states are copied field by field into this camera's existing RecordingStates, the device
        /// is updated in place, and capabilities and privileges are replaced by clones. The
        /// returned flag comes only from the base call.
        /// </summary>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // The argument must be a CameraDO; any other DbDo makes this cast throw
            // InvalidCastException.
            CameraDO cameraDO = (CameraDO)dependencyObject;
            bool updated = base.UpdateObject(cameraDO);

            Name = cameraDO.Name;
            VideoSource = cameraDO.VideoSource;
            Index = cameraDO.Index;
            IsEnabled = cameraDO.IsEnabled;
            PtzPresetNames = cameraDO.PtzPresetNames;
            IsLiveViewMechanicalPtzUsed = cameraDO.IsLiveViewMechanicalPtzUsed;
            ImageRotation = cameraDO.ImageRotation;

            // Only the three recording states are copied, into the existing RecordingStates
            // object, so anything bound to that object stays attached. A null source leaves the
            // current states unchanged.
            if (cameraDO.RecordingStates != null)
            {
                RecordingStates.ManualRecordingState = cameraDO.RecordingStates.ManualRecordingState;
                RecordingStates.ContinuousRecordingState = cameraDO.RecordingStates.ContinuousRecordingState;
                RecordingStates.MotionRecordingState = cameraDO.RecordingStates.MotionRecordingState;
            }
            // Updating the device in place keeps the same DeviceDO instead of assigning a new one.
            // DeviceChanged therefore does not run, and the status subscriptions stay on the
            // current device.
            Device.Update(cameraDO.Device);
            // Cloning stops this camera from sharing a capabilities object with the source. Null
            // capabilities or privileges on the source leave the current ones untouched.
            if (cameraDO.Capabilities != null)
            {
                Capabilities = (CameraCapabilitiesDO)cameraDO.Capabilities.Clone();
            }
            if (cameraDO.UserPrivileges != null)
            {
                UserPrivileges = (TotalUserCameraPrivilegesDO)cameraDO.UserPrivileges.Clone();
            }

            // The status is recomputed here because the device was updated without DeviceChanged
            // running, so nothing else has refreshed the text.
            SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);

            SpeakerDeviceId = cameraDO.SpeakerDeviceId;

            return updated;
        }

        /// <summary>
        /// Resets the reference-typed properties to fresh defaults and sets
        /// IsLiveViewMechanicalPtzUsed to true. Device is assigned first, which fires
        /// DeviceChanged; on an existing camera this also detaches the status handlers from the old
        /// device. Name, Index, IsEnabled and the other scalars are left as they are.
        /// </summary>
        private void DefaultAllValues()
        {
            this.Device = new DeviceDO(null, null, ServerId.Empty);
            this.UserPrivileges = new TotalUserCameraPrivilegesDO();
            this.Capabilities = new CameraCapabilitiesDO();
            this.RecordingStates = new RecordingStatesDO();
            this.IsLiveViewMechanicalPtzUsed = true;
            this.PtzPresetNames = new List<string>();
        }

        /// <summary>Use to mark a camera as removed.</summary>
        /// <param name="hasNoAccess">Whether a user has access to a removed camera.</param>
        public void CameraWasRemoved(bool hasNoAccess)
        {
            // Defaults are restored before IsRemoved is set, so device, capabilities, privileges
            // and presets are already reset when CameraDeleted subscribers run.
            DefaultAllValues();

            IsRemoved = true;
            HasNoAccess = hasNoAccess;

            SendCameraDeletedEvent();
        }

        private void SendCameraDeletedEvent()
        {
            // Raised with null event args, so handlers must not dereference the EventArgs
            // parameter.
            CameraDeleted(this, null);
        }

        private void Device_NetworkStatusUpdated(object sender, EventArgs e)
        {
            SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);
        }

        private void Device_MaintenanceStatusUpdated(object sender, EventArgs e)
        {
            SetStatusDescription(Device.MaintenanceStatus, Device.NetworkStatus);
        }

        /// <summary>
        /// Picks one text by fixed precedence: disabled, then maintenance, then authentication
        /// failure, digest error, HTTP failure and not accessible, otherwise Ok. For example, an
        /// enabled camera whose device is both in maintenance and not accessible shows the
        /// maintenance text. A disabled camera shows the disabled text whatever the device reports.
        /// </summary>
        private void SetStatusDescription(MaintenanceStatus maintenanceStatus, NetworkStatus networkStatus)
        {
            if (!IsEnabled)
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_Disabled;
            }
            else if (maintenanceStatus == MaintenanceStatus.In ) 
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_InMaintenance;
            }
            else if (networkStatus == NetworkStatus.AuthenticationFailure) 
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_CredentialsMismatch;
            }
            else if (networkStatus == NetworkStatus.DigestError)
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_DigestError;
            }
            else if (networkStatus == NetworkStatus.HttpFailed)
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_HttpFailed;
            }
            else if (networkStatus == NetworkStatus.NotAccessible)
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_NotAccessible;
            }
            else
            {
                StatusDescription = Properties.Resources.Device_StatusDescription_Ok;
            }
        }

        #region Override ToString
        /// <summary>Overrides ToString</summary>
        /// <returns>The Name of the camera.</returns>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // The new camera starts with its own default Device, Capabilities and other objects
            // from the constructor before Update copies this instance's data into it.
            CameraDO cameraDO = new CameraDO(Id, Version, ServerId);
            cameraDO.Update(this);
            return cameraDO;
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Orders cameras by database id, then by server id text. A null or non-CameraDO argument
        /// returns 1, and the same server and id return 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            CameraDO other = obj as CameraDO;
            if (other == null)
                return 1;

            if (ServerId == other.ServerId && Id == other.Id)
                return 0;

            // Id is a nullable int, so both comparisons are false when either Id is null. Such
            // pairs, and pairs with equal Ids on different servers, fall through to the server id
            // comparison. For example, Id 3 against 5 returns -1, while Id 4 on two servers is
            // ordered by the culture-sensitive comparison of the two ServerId strings.
            if (Id > other.Id)
                return 1;

            if (Id < other.Id)
                return -1;

            return string.Compare(ServerId.ToString(), other.ServerId.ToString(), StringComparison.CurrentCulture);
        }
        #endregion


        #region IFilterable members

        /// <summary>
        /// Only the Name is offered for filtering.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                Name
            };
        }

        #endregion
    }
}
