/*
 * A bindable WPF model of one I/O port on a device, holding its name, type, state, state labels,
 * number and user privileges as dependency properties. Setting PortType raises a property callback
 * that keeps the IsInput and IsOutput flags in step with it. Read-only text properties build
 * display and filter strings from these values and from localized resources. Clone and Update copy
 * one port into another, and the device is cloned so that copies do not share it.
 */
using System;
using System.Globalization;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Server.UserPermission.Data;
using Client.Properties;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO.Data
{
    public class IOPortDO : DbDo, ICloneable, IFilterable
    {
        /// <summary>
        /// Revision is a plain property, so it is set here explicitly; Update never assigns it.
        /// </summary>
        public IOPortDO(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Revision = 0;
        }

        public static readonly DependencyProperty HasInitialStateProperty = DependencyProperty.Register("HasInitialState", typeof(Boolean), typeof(IOPortDO));

        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(IOPortDeviceDO), typeof(IOPortDO));

        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(IOPortDO));

        /// <summary>
        /// Only PortType is registered with a change callback. Setting it to the value it already
        /// holds raises no callback, so IsInput and IsOutput keep their current values.
        /// </summary>
        public static readonly DependencyProperty PortTypeProperty = DependencyProperty.Register("PortType", typeof(IOPortTypeDto), typeof(IOPortDO), new PropertyMetadata(Type_PropertyCallback));

        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(IOStateDto), typeof(IOPortDO));

        public static readonly DependencyProperty ActiveStateNameProperty = DependencyProperty.Register("ActiveStateName", typeof(string), typeof(IOPortDO));

        public static readonly DependencyProperty InactiveStateNameProperty = DependencyProperty.Register("InactiveStateName", typeof(string), typeof(IOPortDO));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(IOPortDO));

        /// <summary>
        /// IsInput and IsOutput are meant to be derived from PortType by Type_PropertyCallback.
        /// They are not assigned in Update.
        /// </summary>
        public static readonly DependencyProperty IsInputProperty = DependencyProperty.Register("IsInput", typeof(bool), typeof(IOPortDO));

        public static readonly DependencyProperty IsOutputProperty = DependencyProperty.Register("IsOutput", typeof(bool), typeof(IOPortDO));

        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register("Number", typeof(int), typeof(IOPortDO));

        public static readonly DependencyProperty InitialStateProperty = DependencyProperty.Register("InitialState", typeof(IOStateDto), typeof(IOPortDO));

        public static readonly DependencyProperty UserPrivilegesProperty = DependencyProperty.Register("UserPrivileges", typeof(TotalUserIOPortPrivilegesDO), typeof(IOPortDO));

        /// <summary>
        /// Gets or sets where the P:HasInitialState is activated.
        /// </summary>
        public bool HasInitialState
        {
            get { return (bool)GetValue(HasInitialStateProperty); }
            set { SetValue(HasInitialStateProperty, value); }
        }

        /// <summary>
        /// Unlike the other values this is a plain auto-property, so bindings get no change
        /// notification when it changes.
        /// </summary>
        public long Revision { get; set; }

        public IOPortDeviceDO Device
        {
            get { return (IOPortDeviceDO)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        public ComparableName SortableName
        {
            get
            {
                return new ComparableName(Name);
            }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string Description
        {
            get
            {
                // Falls back to the localized TypeNumber when Name is null; for example, with
                // device "Box" and a null Name the result is "Box - " followed by TypeNumber.
                // Device must be set, or reading this property throws.
                return String.Format(CultureInfo.InvariantCulture,"{0} - {1}", Device.Name, Name ?? TypeNumber);
            }
        }

        /// <summary>Gets or sets the value associated with the P:Type property.</summary>
        /// <returns>Returns the value stored in the P:Type property.</returns>
        public IOPortTypeDto PortType
        {
            get { return (IOPortTypeDto)GetValue(PortTypeProperty); }
            set { SetValue(PortTypeProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:State property.</summary>
        /// <returns>Returns the value stored in the P:TypeState property.</returns>
        public IOStateDto State
        {
            get { return (IOStateDto)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:ActiveStateName property.</summary>
        /// <returns>Returns the value stored in the P:ActiveStateName property.</returns>
        public string ActiveStateName
        {
            get { return (string)GetValue(ActiveStateNameProperty); }
            set { SetValue(ActiveStateNameProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:InactiveStateName property.</summary>
        /// <returns>Returns the value stored in the P:InactiveStateName property.</returns>
        public string InactiveStateName
        {
            get { return (string)GetValue(InactiveStateNameProperty); }
            set { SetValue(InactiveStateNameProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:IsEnabled property.</summary>
        /// <returns>Returns the value stored in the P:IsEnabled property.</returns>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:IsInput property.</summary>
        /// <returns>Returns the value stored in the P:IsInput property.</returns>
        public bool IsInput
        {
            get { return (bool)GetValue(IsInputProperty); }
            set { SetValue(IsInputProperty, value); }
        }

        /// <summary>Gets or sets the value associated with the P:IsOutput property.</summary>
        /// <returns>Returns the value stored in the P:IsOutput property.</returns>
        public bool IsOutput
        {
            get { return (bool)GetValue(IsOutputProperty); }
            set { SetValue(IsOutputProperty, value); }
        }

        public string ElaborateDescription
        {
            get
            {
                // The layout comes from the localized resource format, with Name as argument 0 and
                // TypeAsString as argument 1.
                return String.Format(CultureInfo.InvariantCulture, Resources.IOPorts_ElaborateDescription, Name, TypeAsString);
            }
        }

        /// <summary>Gets or sets the value associated with the P:Number property.</summary>
        /// <returns>Returns the value stored in the P:Number property.</returns>
        public int Number
        {
            get
            {
                return (Int32)GetValue(NumberProperty);
            }
            set
            {
                SetValue(NumberProperty, value);
            }
        }

        public string TypeAsString
        {
            get
            {
                switch (PortType)
                {
                    case IOPortTypeDto.Input:
                        return Resources.IOPorts_Type_Input;

                    case IOPortTypeDto.Output:
                        return Resources.IOPorts_Type_Output;

                    default:
                        return Resources.Unknown;
                }
            }
        }

        public string TypeAndPortAsString
        {
            get
            {
                // With TypeAsString "T" and Number 3 the result is "T 3".
                string typeNumberAsString = String.Format(CultureInfo.InvariantCulture, "{0} {1}", TypeAsString, Number);

                return typeNumberAsString;
            }
        }

        public string StateAsString
        {
            get
            {
                return GetStateAsPlainString(State);
            }
        }

        public string TypeNumber
        {
            // Unlike the neighbouring properties, both the format and the number use the current
            // UI culture.
            get { return String.Format(CultureInfo.CurrentCulture, Resources.IOPorts_TypeNumber, TypeAsString, Number.ToString(CultureInfo.CurrentCulture)); }
        }

        /// <summary>
        /// Gets or sets Initial State of Port
        /// </summary>
        public IOStateDto InitialState
        {
            get { return (IOStateDto)GetValue(InitialStateProperty); }
            set { SetValue(InitialStateProperty, value); }
        }

        public TotalUserIOPortPrivilegesDO UserPrivileges
        {
            get { return (TotalUserIOPortPrivilegesDO)GetValue(UserPrivilegesProperty); }
            set { SetValue(UserPrivilegesProperty, value); }
        }

        /// <summary>
        /// Creates a new port with the same Id, Version and ServerId, and Update copies the
        /// remaining values. Because the constructor sets Revision to 0 and Update does not assign
        /// it, the clone's Revision depends on what UpdateObject copies.
        /// </summary>
        public object Clone()
        {
            var port = new IOPortDO(Id, Version, ServerId);
            port.Update(this);

            return port;
        }

        public object[] GetFilterableObjects()
        {
            // These values feed IFilterable text filtering. Device.Name is read directly, so a
            // port without a device throws here.
            return new object[] { TypeAsString, ActiveStateName, InactiveStateName, Name, Device.Name};
        }

        /// <summary>
        /// Only Active and Inactive map to the user's state labels; every other value, including
        /// Changing, yields the localized unknown text.
        /// </summary>
        internal string GetStateAsElaborateString(IOStateDto state)
        {
            string stateAsString;
            switch (state)
            {
                case IOStateDto.Active:
                    stateAsString = ActiveStateName;
                    break;
                case IOStateDto.Inactive:
                    stateAsString = InactiveStateName;
                    break;
                default:
                    stateAsString = Resources.IOPorts_State_Unknown;
                    break;
            }

            // Formatting with "{0}" turns a null state label into an empty string, so callers
            // never receive null.
            string elaborateStateAsString = String.Format(CultureInfo.InvariantCulture, "{0}", stateAsString);

            return elaborateStateAsString;
        }

        /// <summary>
        /// Unlike GetStateAsElaborateString, this reports Changing with its own localized text.
        /// Null labels become empty strings, as above.
        /// </summary>
        internal string GetStateAsPlainString(IOStateDto state)
        {
            string stateAsString;
            switch (state)
            {
                case IOStateDto.Inactive:
                    stateAsString = InactiveStateName;
                    break;
                case IOStateDto.Active:
                    stateAsString = ActiveStateName;
                    break;
                case IOStateDto.Unknown:
                    stateAsString = Resources.IOPorts_State_Unknown;
                    break;
                case IOStateDto.Changing:
                    stateAsString = Resources.IOPorts_State_Changing;
                    break;
                default:
                    stateAsString = Resources.IOPorts_State_Unknown;
                    break;
            }
            string plainStateAsString = String.Format(CultureInfo.InvariantCulture, "{0}", stateAsString);

            return plainStateAsString;
        }

        /// <summary>
        /// A user-set Name is kept, and a null one becomes TypeNumber. Both state labels are always
        /// reset to the localized defaults.
        /// </summary>
        internal void SetDefaultValues()
        {
            if (Name == null)
            {
                Name = TypeNumber;
            }

            ActiveStateName = Resources.IOPorts_State_Active;
            InactiveStateName = Resources.IOPorts_State_Inactive;
        }

        internal void Update(IOPortDO port)
        {
            // Base identity and version data are copied first, then every bindable value.
            // Assigning PortType here raises the callback that sets IsInput and IsOutput.
            UpdateObject(port);

            Name = port.Name;
            // The device is cloned, so this port gets its own IOPortDeviceDO and stops sharing the
            // source's instance.
            Device = (IOPortDeviceDO)port.Device.Clone();
            InactiveStateName = port.InactiveStateName;
            ActiveStateName = port.ActiveStateName;
            State = port.State;
            PortType = port.PortType;
            IsEnabled = port.IsEnabled;
            Number = port.Number;
            HasInitialState = port.HasInitialState;
            InitialState = port.InitialState;
            // Privileges are copied through their own Clone method rather than assigned directly.
            UserPrivileges = (TotalUserIOPortPrivilegesDO)port.UserPrivileges.Clone();
        }

        /// <summary>
        /// Maps Input to IsInput only, Output to IsOutput only, and any other type clears both
        /// flags. The new value is read back from the port, not from e.NewValue.
        /// </summary>
        private static void Type_PropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var port = (IOPortDO)d;
            if (port.PortType == IOPortTypeDto.Input)
            {
                port.IsInput = true;
                port.IsOutput = false;
            }
            else if (port.PortType == IOPortTypeDto.Output)
            {
                port.IsInput = false;
                port.IsOutput = true;
            }
            else
            {
                port.IsInput = false;
                port.IsOutput = false;
            }
        }
    }
}
