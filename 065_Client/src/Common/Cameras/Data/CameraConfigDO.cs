using System;
using System.Windows;

using Telvonex.ClientCommunication.Servers;

using Client.Common.Network;
using Client.Configuration.Cameras;
using Client.Management.AssignIP.Data;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

namespace Client.Common.Cameras.Data
{
    /// <summary>
    /// Camera settings and status held as dependency properties so WPF bindings follow changes.
    /// Status and DisplayedAddress are derived values, recomputed by property-changed callbacks
    /// rather than set by callers.
    /// </summary>
    public class CameraConfigDO : DbDo, ICloneable
    {
        /// <summary>
        /// See <see cref="DeviceId"/> getter.
        /// </summary>
        public static readonly DependencyProperty DeviceIdProperty = DependencyProperty.Register("DeviceId", typeof(int), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="Name"/> getter.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="Description"/> getter.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="Model"/> getter.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="Address"/> getter.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            "Address",
            typeof(Address),
            typeof(CameraConfigDO),
            new PropertyMetadata(UpdateDisplayedAddress));

        /// <summary>
        /// See <see cref="HostName"/> getter.
        /// </summary>
        public static readonly DependencyProperty HostNameProperty = DependencyProperty.Register(
            "HostName",
            typeof(string),
            typeof(CameraConfigDO),
            new PropertyMetadata(UpdateDisplayedAddress));

        /// <summary>
        /// See <see cref="Port"/> getter.
        /// </summary>
        public static readonly DependencyProperty PortProperty = DependencyProperty.Register("Port", typeof(int), typeof(CameraConfigDO), new PropertyMetadata(80));

        /// <summary>
        /// See <see cref="InterfaceId"/> getter.
        /// </summary>
        public static readonly DependencyProperty InterfaceIdProperty = DependencyProperty.Register("InterfaceId", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="UserName"/> getter.
        /// </summary>
        public static readonly DependencyProperty UserNameProperty = DependencyProperty.Register("UserName", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="IsCredentialsInvalid"/> getter.
        /// </summary>
        public static readonly DependencyProperty IsCredentialsInvalidProperty = DependencyProperty.Register(
            "IsCredentialsInvalid",
            typeof(bool),
            typeof(CameraConfigDO),
            new PropertyMetadata(UpdateStatus));

        /// <summary>
        /// See <see cref="IsFirmwareObsolete"/> getter.
        /// </summary>
        public static readonly DependencyProperty IsFirmwareObsoleteProperty = DependencyProperty.Register(
            "IsFirmwareObsolete",
            typeof(bool),
            typeof(CameraConfigDO),
            new PropertyMetadata(UpdateStatus));

        /// <summary>
        /// See <see cref="IsCommunicationError"/> getter.
        /// </summary>
        public static readonly DependencyProperty IsCommunicationErrorProperty = DependencyProperty.Register(
            "IsCommunicationError",
            typeof(bool),
            typeof(CameraConfigDO),
            new PropertyMetadata(UpdateStatus));

        /// <summary>
        /// See <see cref="DisplayedAddress"/> getter.
        /// </summary>
        public static readonly DependencyProperty DisplayedAddressProperty = DependencyProperty.Register("DisplayedAddress", typeof(Address), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="VideoView"/> getter.
        /// </summary>
        public static readonly DependencyProperty VideoViewProperty = DependencyProperty.Register("VideoView", typeof(Client.Configuration.Cameras.CameraConfiguration.VideoView), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="VideoSourceCount"/> getter.
        /// </summary>
        public static readonly DependencyProperty VideoSourceCountProperty = DependencyProperty.Register("VideoSourceCount", typeof(int), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="MacAddress"/> getter.
        /// </summary>
        public static readonly DependencyProperty MacAddressProperty = DependencyProperty.Register("MacAddress", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="IsEnabled"/> getter.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(CameraConfigDO), new PropertyMetadata(true));

        /// <summary>
        /// See <see cref="NetworkSettings"/> getter.
        /// </summary>
        public static readonly DependencyProperty NetworkSettingsProperty = DependencyProperty.Register(
            "NetworkSettings",
            typeof(NetworkSettings),
            typeof(CameraConfigDO),
            new PropertyMetadata(UpdateDisplayedAddress));

        /// <summary>
        /// See <see cref="Status"/> getter.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(string), typeof(CameraConfigDO));

        /// <summary>
        /// See <see cref="UseHostNameWhenPossible"/> getter.
        /// </summary>
        public static readonly DependencyProperty UseHostNameWhenPossibleProperty = DependencyProperty.Register(
            "UseHostNameWhenPossible",
            typeof(bool),
            typeof(CameraConfigDO),
            new PropertyMetadata(true, UpdateDisplayedAddress));

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraConfigDO"/> class.
        /// </summary>
        /// <param name="serverId">The server id used for this instance.</param>
        public CameraConfigDO(ServerId serverId)
            : base(null, null, serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraConfigDO"/> class.
        /// </summary>
        /// <param name="id">The id used for this instance.</param>
        /// <param name="version">The version used for this instance.</param>
        /// <param name="serverId">The server id used for this instance.</param>
        public CameraConfigDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Gets or sets index for this camera
        /// </summary>
        public int DeviceId
        {
            get
            {
                return (int)this.GetValue(DeviceIdProperty);
            }

            set
            {
                this.SetValue(DeviceIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets name of this camera.
        /// </summary>
        public string Name
        {
            get
            {
                return (string)this.GetValue(NameProperty);
            }

            set
            {
                this.SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the description for this camera.
        /// </summary>
        public string Description
        {
            get
            {
                return (string)this.GetValue(DescriptionProperty);
            }

            set
            {
                this.SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the model name for this camera.
        /// </summary>
        public string Model
        {
            get
            {
                return (string)this.GetValue(ModelProperty);
            }

            set
            {
                this.SetValue(ModelProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the address for this camera.
        /// </summary>
        public Address Address
        {
            get
            {
                return (Address)this.GetValue(AddressProperty);
            }

            set
            {
                this.SetValue(AddressProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the host name for this camera.
        /// </summary>
        public string HostName
        {
            get
            {
                return (string)this.GetValue(HostNameProperty);
            }

            set
            {
                this.SetValue(HostNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the port number this camera is running.
        /// </summary>
        public int Port
        {
            get
            {
                return (int)this.GetValue(PortProperty);
            }

            set
            {
                this.SetValue(PortProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the network interface id that is used to communicate with this camera.
        /// </summary>
        public string InterfaceId
        {
            get
            {
                return (string)this.GetValue(InterfaceIdProperty);
            }

            set
            {
                this.SetValue(InterfaceIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the user name used when communicating with this camera.
        /// </summary>
        public string UserName
        {
            get
            {
                return (string)this.GetValue(UserNameProperty);
            }

            set
            {
                this.SetValue(UserNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the password used when communicating with this camera.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not the password has changed since the object was created.
        /// </summary>
        public bool IsPasswordChanged { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not credentials given for this camera are invalid.
        /// </summary>
        public bool IsCredentialsInvalid
        {
            get
            {
                return (bool)this.GetValue(IsCredentialsInvalidProperty);
            }

            set
            {
                this.SetValue(IsCredentialsInvalidProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the firmware running on this camera is obsolete.
        /// </summary>
        public bool IsFirmwareObsolete
        {
            get
            {
                return (bool)this.GetValue(IsFirmwareObsoleteProperty);
            }

            set
            {
                this.SetValue(IsFirmwareObsoleteProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not any communication issues are ocurring on this camera.
        /// </summary>
        public bool IsCommunicationError
        {
            get
            {
                return (bool)this.GetValue(IsCommunicationErrorProperty);
            }

            set
            {
                this.SetValue(IsCommunicationErrorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the address that should be shown to the user. This is the host name when one is set and preferred,
        /// otherwise the address.
        /// </summary>
        public Address DisplayedAddress
        {
            get
            {
                return (Address)this.GetValue(DisplayedAddressProperty);
            }

            set
            {
                this.SetValue(DisplayedAddressProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the video view configuration for this camera.
        /// </summary>
        public Client.Configuration.Cameras.CameraConfiguration.VideoView VideoView
        {
            get
            {
                return (Client.Configuration.Cameras.CameraConfiguration.VideoView)this.GetValue(VideoViewProperty);
            }

            set
            {
                this.SetValue(VideoViewProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the amount of video sources available on this camera.
        /// </summary>
        public int VideoSourceCount
        {
            get
            {
                return (int)this.GetValue(VideoSourceCountProperty);
            }

            set
            {
                this.SetValue(VideoSourceCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ethernet card MAC address for this camera.
        /// </summary>
        public string MacAddress
        {
            get
            {
                return (string)this.GetValue(MacAddressProperty);
            }

            set
            {
                this.SetValue(MacAddressProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this camera is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return (bool)this.GetValue(IsEnabledProperty);
            }

            set
            {
                this.SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the network settings
        /// </summary>
        public NetworkSettings NetworkSettings
        {
            get
            {
                return (NetworkSettings)this.GetValue(NetworkSettingsProperty);
            }

            set
            {
                this.SetValue(NetworkSettingsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public string Status
        {
            get
            {
                return (string)this.GetValue(StatusProperty);
            }

            set
            {
                this.SetValue(StatusProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the host name should be preferred over the address display property.
        /// </summary>
        public bool UseHostNameWhenPossible
        {
            get
            {
                return (bool)this.GetValue(UseHostNameWhenPossibleProperty);
            }

            set
            {
                this.SetValue(UseHostNameWhenPossibleProperty, value);
            }
        }

        /// <summary>
        /// Implements the <see cref="ICloneable"/> interface.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public object Clone()
        {
            // Id, Version and ServerId go through the constructor because Update copies only the
            // remaining state, so the clone keeps the same identity.
            var clone = new CameraConfigDO(this.Id, this.Version, this.ServerId);
            clone.Update(this);
            return clone;
        }

        /// <summary>
        /// indicates whether or not this camera should be added or not.
        /// </summary>
        /// <returns>True if this camera should be added.</returns>
        public bool IsValidToAdd()
        {
            // Any one of the three flags blocks adding; a camera that only has a communication
            // error is still rejected.
            return !this.IsCredentialsInvalid && !this.IsFirmwareObsolete && !this.IsCommunicationError;
        }

        /// <summary>
        /// See <see cref="DbDo.UpdateObject(DbDo)"/>
        /// </summary>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // The cast throws InvalidCastException if another DbDo subtype is passed, so callers
            // must pair like types.
            var other = (CameraConfigDO)dependencyObject;
            bool isUpdated = base.UpdateObject(other);
            this.DeviceId = other.DeviceId;
            this.Name = other.Name;
            this.Description = other.Description;
            this.Model = other.Model;
            // Address and HostName each trigger UpdateDisplayedAddress, so DisplayedAddress is
            // recomputed here and again after NetworkSettings is assigned.
            this.Address = other.Address;
            this.HostName = other.HostName;
            this.UseHostNameWhenPossible = other.UseHostNameWhenPossible;
            this.Port = other.Port;
            this.InterfaceId = other.InterfaceId;
            this.UserName = other.UserName;
            this.Password = other.Password;
            // Setting these flags fires UpdateStatus, which overwrites Status; Status is then
            // copied straight from the source below, so the copied text wins over the recomputed
            // one.
            this.IsCredentialsInvalid = other.IsCredentialsInvalid;
            this.IsFirmwareObsolete = other.IsFirmwareObsolete;
            this.IsCommunicationError = other.IsCommunicationError;
            this.VideoView = other.VideoView;
            this.VideoSourceCount = other.VideoSourceCount;
            this.MacAddress = other.MacAddress;
            this.IsEnabled = other.IsEnabled;
            // This assignment has to come after the flag assignments, or UpdateStatus would
            // replace the copied Status.
            this.Status = other.Status;
            if (null != other.NetworkSettings)
            {
                // A cloned NetworkSettings means later edits to either object's settings do not
                // leak into the other.
                this.NetworkSettings = (NetworkSettings)other.NetworkSettings.Clone();
            }
            else
            {
                this.NetworkSettings = null;
            }

            return isUpdated;
        }

        /// <summary>
        /// Updates the status depending on whether or not a property is set to true.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">Event args</param>
        private static void UpdateStatus(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ever registered on CameraConfigDO properties, so the cast is not expected to
            // yield null here.
            var camera = d as CameraConfigDO;
            // Priority order matters: a communication error hides credential and firmware
            // problems, and an invalid login hides obsolete firmware. For example, all three flags
            // true shows only the communication error text.
            if (camera.IsCommunicationError)
            {
                camera.Status = Properties.Resources.CameraStatus_CommunicationError;
            }
            else if (camera.IsCredentialsInvalid)
            {
                camera.Status = Properties.Resources.CameraStatus_UnauthorizedError;
            }
            else if (camera.IsFirmwareObsolete)
            {
                camera.Status = Properties.Resources.CameraStatus_ObsoleteFirmware;
            }
            else
            {
                // An empty string, not null, marks a camera with no problem.
                camera.Status = string.Empty;
            }

            // Recomputed here as well so the displayed address stays current after status changes.
            UpdateDisplayedAddress(camera);
        }

        /// <summary>
        /// Updates the displayed address when one of the relevant properties are changed.
        /// </summary>
        /// <param name="dependencyObject">The dependency object</param>
        /// <param name="eventArgs">Event args containing dependency changed event data.</param>
        private static void UpdateDisplayedAddress(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Shared by Address, HostName, NetworkSettings and UseHostNameWhenPossible, so a
            // change to any of them refreshes the displayed address.
            UpdateDisplayedAddress(dependencyObject as CameraConfigDO);
        }

        /// <summary>
        /// Updates the displayed address when one of the relevant properties are changed.
        /// </summary>
        /// <param name="camera">The camera connfiguration object updated.</param>
        private static void UpdateDisplayedAddress(CameraConfigDO camera)
        {
            // Guards against a failed cast in the callback overload.
            if (camera == null)
            {
                return;
            }

            // The host name is shown only when it is non-empty and preferred. Example: HostName
            // "cam1" with the preference true shows "cam1"; with the preference false, or an empty
            // HostName, the Address object is shown as it is.
            if (!string.IsNullOrEmpty(camera.HostName) && camera.UseHostNameWhenPossible)
            {
                // A new Address is built on every change, so DisplayedAddress never shares an
                // instance with Address in this branch.
                camera.DisplayedAddress = new Address(camera.HostName);
            }
            else
            {
                // This shares the same Address instance rather than a copy, and it may be null.
                camera.DisplayedAddress = camera.Address;
            }
        }
    }
}
