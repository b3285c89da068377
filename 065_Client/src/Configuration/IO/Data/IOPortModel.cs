using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Server.UserPermission.Data;
using WindowsClientApi.DeviceHandling.IO;


namespace Client.Configuration.IO.Data
{
    /// <summary>
    /// Contains all data for an IO port.
    /// </summary>
    public class IOPortModel : DatabaseModel, ICloneable, IFilterable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IOPortModel"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server id.</param>
        public IOPortModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            // Revision starts at 0 for every new instance, whatever id and version are passed in.
            Revision = 0;
        }

        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        /// <value>The device.</value>
        public IOPortDeviceModel Device
        {
            get { return Get<IOPortDeviceModel>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets the name as ComparableName (easy for natural sorting)
        /// </summary>
        public ComparableName SortableName => new ComparableName(Name);

        /// <summary>
        /// Gets or sets the name of the IO port.
        /// </summary>
        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the type of the port (Input or Output).
        /// </summary>
        /// <value>The type of the port.</value>
        public IOPortType PortType
        {
            get { return Get<IOPortType>(); }
            // Setting PortType also sets IsInput and IsOutput, so at most one of them is true. Any
            // value other than Input or Output clears both. Setting IsInput or IsOutput directly
            // afterwards can break this pairing.
            set
            {
                Set(value);
                switch (value)
                {
                    case IOPortType.Input:
                        IsInput = true;
                        IsOutput = false;
                        break;
                    case IOPortType.Output:
                        IsInput = false;
                        IsOutput = true;
                        break;
                    default:
                        IsInput = false;
                        IsOutput = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the state of the IO port.
        /// </summary>
        public IOState State
        {
            get { return Get<IOState>(); }
            set { Set(value); }
        }
        /// <summary>
        /// Gets or sets the active state name.
        /// </summary>
        public string ActiveStateName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
            }
        }
        /// <summary>
        /// Gets or sets the inactive state name.
        /// </summary>
        public string InactiveStateName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this port is an input.
        /// </summary>
        public bool IsInput
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this port is an output.
        /// </summary>
        public bool IsOutput
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the port identifier.
        /// </summary>
        /// <value>The port identifier.</value>
        public string PortIdentifier
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this port has an initial state.
        /// </summary>
        /// <value>
        /// <c>true</c> if this port has an initial state; otherwise, <c>false</c>.
        /// </value>
        public bool HasInitialState
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the initial state of the device IO port.
        /// </summary>
        public IOState InitialState
        {
            get { return Get<IOState>(); }
            set { Set(value); }
        }

        public TotalUserIOPortPrivileges UserPrivileges
        {
            get => Get<TotalUserIOPortPrivileges>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        public long Revision
        {
            get { return Get<long>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets a string showing the device description.
        /// </summary>
        public string Description
        {
            get
            {
                // Device must be set, or this throws. TypeNumber is used only when Name is null,
                // so an empty name stays empty. Example: device "Cam" with a null name gives "Cam
                // - " followed by the TypeNumber text.
                return string.Format(CultureInfo.InvariantCulture, "{0} - {1}",
                    Device.Name, Name ?? TypeNumber);
            }
        }

        /// <summary>
        /// Gets the elaborate input description. It contains the name of the port and the direction (in, out).
        /// </summary>
        public string ElaborateDescription
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.IOPorts_ElaborateDescription, Name, TypeAsString);
            }
        }

        /// <summary>
        /// Returns the type of the port as a string, ie In or Out.
        /// </summary>
        /// <returns>A string containing the type of the port.</returns>
        public string TypeAsString
        {
            get
            {
                switch (PortType)
                {
                    case IOPortType.Input:
                        return Properties.Resources.IOPorts_Type_Input;
                    case IOPortType.Output:
                        return Properties.Resources.IOPorts_Type_Output;
                    default:
                        return Properties.Resources.Unknown;
                }
            }
        }

        /// <summary>
        /// Returns the type and port of the port as a string, ie In 1, Out 2.
        /// </summary>
        /// <returns>A string containing the type and port of the port.</returns>
        public string TypeAndPortAsString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", TypeAsString, PortIdentifier);
            }
        }

        /// <summary>
        /// Gets the state of the port as a string.
        /// </summary>
        public string StateAsString
        {
            get
            {
                return GetStateAsPlainString(State);
            }
        }

        /// <summary>
        /// PortIdentifier must not be null, or this throws. Unlike the other display strings, this
        /// one is formatted with the current culture.
        /// </summary>
        public string TypeNumber => string.Format(CultureInfo.CurrentCulture,
            Properties.Resources.IOPorts_TypeNumber, TypeAsString, PortIdentifier.ToString(CultureInfo.CurrentCulture));

        #region ICloneable Members

        /// <summary>
        /// Creates a new <see cref="IOPortModel"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="IOPortModel"/> that is a copy of this instance.</returns>
        public object Clone()
        {
            // The copy keeps the same id, version and server. The port fields are then copied
            // through Update.
            IOPortModel clone = new IOPortModel(Id, Version, ServerId);
            clone.Update(this);
            return clone;
        }

        #endregion

        #region IFilterable Members

        /// <summary>
        /// Gets a list of searchable objects in the data object.
        /// </summary>
        /// <returns>A list of searchable objects in the data object.</returns>
        public object[] GetFilterableObjects()
        {
            // Device must be set. Entries may be null when names are unset.
            return new object[] { TypeAsString, ActiveStateName, InactiveStateName,
                Name, Device.Name, PortIdentifier };
        }

        #endregion

        /// <summary>
        /// Here Changing falls into the unknown text. GetStateAsPlainString has its own Changing
        /// text.
        /// </summary>
        internal string GetStateAsElaborateString(IOState state)
        {
            string resource;
            switch (state)
            {
                case IOState.Active: resource = ActiveStateName; break;
                case IOState.Inactive: resource = InactiveStateName; break;

                default: resource = Properties.Resources.IOPorts_State_Unknown; break;
            }
            // A null state name formats to an empty string, not to null.
            return string.Format(CultureInfo.InvariantCulture, "{0}", resource);
        }

        /// <summary>
        /// Used for StateAsString. Unlike the elaborate variant, it shows a dedicated text for
        /// Changing.
        /// </summary>
        internal string GetStateAsPlainString(IOState state)
        {
            string resource;
            switch (state)
            {
                case IOState.Inactive: resource = InactiveStateName; break;
                case IOState.Active: resource = ActiveStateName; break;
                case IOState.Changing: resource = Properties.Resources.IOPorts_State_Changing; break;
                default: resource = Properties.Resources.IOPorts_State_Unknown; break;
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}", resource);
        }

        /// <summary>
        /// Set PortType and PortIdentifier first, because the default name is built from
        /// TypeNumber. An existing name is kept, but both state names are always overwritten.
        /// </summary>
        internal void SetDefaultValues()
        {
            if (Name == null)
            {
                Name = TypeNumber;
            }

            ActiveStateName = Properties.Resources.IOPorts_State_Active;
            InactiveStateName = Properties.Resources.IOPorts_State_Inactive;
        }

        /// <summary>
        /// The base update always runs first. If the model is not an IOPortModel, false is returned
        /// and no port fields are copied.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter = null)
        {
            var ok = base.UpdateObject(model, parameter);
            var clone = model as IOPortModel;
            if (clone is null) return false;

            Name = clone.Name;
            // Device and UserPrivileges are copied as clones, so this instance does not share them
            // with the source. Both must be non-null on the source.
            Device = (IOPortDeviceModel)clone.Device.Clone();
            InactiveStateName = clone.InactiveStateName;
            ActiveStateName = clone.ActiveStateName;
            State = clone.State;
            // IsInput and IsOutput are not copied; this assignment derives them from the type.
            PortType = clone.PortType;
            IsEnabled = clone.IsEnabled;
            PortIdentifier = clone.PortIdentifier;
            HasInitialState = clone.HasInitialState;
            InitialState = clone.InitialState;
            UserPrivileges = (TotalUserIOPortPrivileges)clone.UserPrivileges.Clone();
            return ok;
        }
    }
}
