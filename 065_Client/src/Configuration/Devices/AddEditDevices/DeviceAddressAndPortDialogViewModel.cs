/*
 * Backs an address-and-port dialog for one or more device records. The constructor rejects a null
 * or empty device list, builds the muc over the devices, registers Address and Port on it, then
 * registers validators that query the same muc. Address and Port read and write through muc, with
 * Port converted between int and text in the current culture. HelpIdentifier is fixed once from
 * the mode, and Devices and Device expose muc.Items.
 */
namespace Client.Configuration.Devices.AddEditDevices
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Telvonex.Core.Contracts;
    using Telvonex.UI;
    using Telvonex.UI.Modules.Muc;
    using Telvonex.UI.Mvvm;

    using global::Client.Configuration.Devices.AddEditDevices.Validators;
    using WindowsClientApi.DeviceHandling.Devices.Obsolete;

    /// <summary>
    /// This class is used by the <see cref="DeviceAddressAndPortDialog"/> as dialog view model.
    /// Ref: TVAV-8942
    /// </summary>
    public class DeviceAddressAndPortDialogViewModel : DialogViewModelBase, IHelpSource
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAddressAndPortDialogViewModel"/> class.
        /// </summary>
        /// <param name="mode">
        /// The mode (Add or Edit)
        /// </param>
        /// <param name="devices">
        /// The camera.
        /// </param>
        public DeviceAddressAndPortDialogViewModel(AddOrEditMode mode, IEnumerable<ConfigurableDeviceDto> devices)
        {
            Parameter.RequiresNotNull(devices);
            // Device calls First() on muc.Items, which would throw on an empty list, so emptiness
            // is rejected here.
            Parameter.Requires(devices.Any());
            ConfigureMuc(mode, devices);
            ConfigureValidators();
            // Any mode other than Add gets the Edit help key.
            this.HelpIdentifier = mode == AddOrEditMode.Add ? "DeviceAddressAndPortDialog_Add" : "DeviceAddressAndPortDialog_Edit";
        }

        /// <summary>
        /// A null device becomes a null list rather than an array holding null, so the main
        /// constructor's not-null check rejects it.
        /// </summary>
        public DeviceAddressAndPortDialogViewModel(AddOrEditMode mode, ConfigurableDeviceDto device)
            : this(mode, device == null ? null : new[] { device })
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Title.
        /// </summary>
        public string Title
        {
            get
            {
                return this.Property(() => this.Title);
            }

            set
            {
                this.Property(() => this.Title, value);
            }
        }

        public string Address
        {
            get
            {
                return muc.Property(t => t.Address);
            }

            set
            {
                muc.Property(t => t.Address, value);
            }
        }

        public string Port
        {
            get
            {
                // The getter's converter turns the stored int into text, so a port of 8080 reads
                // as "8080".
                return muc.Property(t => t.Port, v => v.ToString(CultureInfo.CurrentCulture));
            }

            set
            {
                // The converter here uses int.Parse, which throws FormatException for text such as
                // "80a".
                muc.Property(t => t.Port, value, v => int.Parse(v, CultureInfo.CurrentCulture));
            }
        }

        public string HelpIdentifier { get; private set; }

        #endregion

        #region Properties

        internal IEnumerable<ConfigurableDeviceDto> Devices
        {
            get
            {
                return muc.Items;
            }
        }

        internal ConfigurableDeviceDto Device
        {
            get
            {
                // With several devices, this gives only the first one.
                return muc.Items.First();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Configure muc (setup of bindings between field and the camera(s).)
        /// </summary>
        /// <param name="mode">
        /// The dialog mode.
        /// </param>
        /// <param name="devices">
        /// The cameras the dialog concerns.
        /// </param>
        private void ConfigureMuc(AddOrEditMode mode, IEnumerable<ConfigurableDeviceDto> devices)
        {
            muc = new Muc<ConfigurableDeviceDto>(
                devices, 
                property =>
                    {
                        // Forwards each property name reported by muc to OnPropertiesChanged, so
                        // the bound Address and Port fields see the change.
                        this.OnPropertiesChanged(property);
                    });

            // Only Add counts as add mode; Edit and any other value register as non-add.
            bool registerAsAddMode = mode == AddOrEditMode.Add;
            muc.Register(device => device.Address, registerAsAddMode, "---");
            muc.Register(device => device.Port, registerAsAddMode, "---");
        }

        #endregion

        private Muc<ConfigurableDeviceDto> muc;

        /// <summary>
        /// Configure validators.
        /// </summary>
        private void ConfigureValidators()
        {
            // The dirty predicates read the muc field, so ConfigureMuc must run first, or
            // evaluating them throws NullReferenceException.
            this.RegisterValidators(
                () => Address, 
                () => muc.IsDirty(device => device.Address), 
                new AddressValidator());

            this.RegisterValidators(
                () => Port, 
                () => muc.IsDirty(device => device.Port), 
                new PortValidator());
        }
    }
}
