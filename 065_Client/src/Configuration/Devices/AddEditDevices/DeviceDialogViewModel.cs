namespace Client.Configuration.Devices.AddEditDevices
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Modules.Muc;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.Controls.SecurePassword;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Devices.AddEditDevices.Validators;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.Devices.Obsolete;

    /// <summary>
    /// This class is used by the <see cref="DeviceDialog"/> as dialog view model.
    /// Ref: TVAV-8942
    /// </summary>
    public class DeviceDialogViewModel : DialogViewModelBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDialogViewModel"/> class.
        /// </summary>
        /// <param name="mode">
        /// The mode (Add or Edit)
        /// </param>
        /// <param name="devices">
        /// The camera.
        /// </param>
        public DeviceDialogViewModel(AddOrEditMode mode, IEnumerable<ConfigurableDeviceDto> devices)
        {
            // Checked before the title and muc are set up; a null or empty list is rejected here.
            Parameter.RequiresNotNull(devices);
            Parameter.Requires(devices.Any());
            SetTitle(mode);
            ConfigureMuc(mode, devices);
            ConfigureValidators();
            // Must follow ConfigureMuc: the password box is created last, and UserName's setter
            // uses it.
            this.InitializeSecurePasswordBox();
        }

        /// <summary>
        /// A null device becomes a null list so the main constructor rejects it.
        /// </summary>
        public DeviceDialogViewModel(AddOrEditMode mode, ConfigurableDeviceDto device)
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

            private set
            {
                this.Property(() => this.Title, value);
            }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        public string Port
        {
            get
            {
                return muc.Property(t => t.Port, v => v.ToString(CultureInfo.CurrentCulture));
            }

            set
            {
                // int.Parse throws on empty, non-numeric or out-of-range text; culture matches the
                // getter.
                muc.Property(t => t.Port, value, v => int.Parse(v, CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName
        {
            get
            {
                return muc.Property(t => t.UserName);
            }

            set
            {
                muc.Property(t => t.UserName, value);
                // Changing the user name clears the typed password, so a password entered for one
                // user name is not kept for another.
                this.SecurePasswordBoxViewModel.ClearPassword();
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return muc.Property(t => t.Password);
            }

            set
            {
                muc.Property(t => t.Password, value);
            }
        }

        public bool IsPasswordChanged
        {
            get
            {
                // Goes through the muc like the other fields, so with several devices it reads the
                // value across all of them.
                return muc.Property(t => t.IsPasswordChanged);
            }

            set
            {
                muc.Property(camera => camera.IsPasswordChanged, value);
            }
        }

        /// <summary>
        /// The secure password box view model.
        /// </summary>
        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }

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
                // Never empty, because the constructor requires at least one device.
                return muc.Items.First();
            }
        }

        #endregion

        #region Methods

        protected override bool OnOk()
        {
            // The box starts with a dummy password; still showing it on OK means the user left the
            // password alone, so no change is recorded.
            this.IsPasswordChanged = !this.SecurePasswordBoxViewModel.IsShowingDummyPassword;

            if (this.IsPasswordChanged)
            {
                // The stored password is replaced only when the user typed a new one; otherwise
                // the devices keep their current value.
                this.Password = this.SecurePasswordBoxViewModel.Password;
            }

            // Always lets the dialog close; validation is handled by the registered validators,
            // not here.
            return true;
        }

        /// <summary>
        /// Sets the title (depending on mode).
        /// </summary>
        /// <param name="mode">
        /// The mode (Add or Edit).
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when the mode is neither Add nor Edit.
        /// </exception>
        private void SetTitle(AddOrEditMode mode)
        {
            switch (mode)
            {
                case AddOrEditMode.Add:
                    this.Title = Resources.Device_Add_Title;
                    break;
                case AddOrEditMode.Edit:
                    this.Title = Resources.Devices_Edit_Title;
                    break;
                default:
                    // Only Add and Edit are valid; any other enum value stops construction here.
                    throw new ArgumentException("Invalid dialog mode: " + mode, "mode");
            }
        }

        /// <summary>
        /// Initializes the secure password box.
        /// </summary>
        private void InitializeSecurePasswordBox()
        {
            // The box starts showing a dummy password and enabled; an empty entry gets the
            // enter-password message.
            this.SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword), 
                Resources.ValidationRuleMessage_EnterPassword) { IsShowingDummyPassword = true, IsEnabled = true };
        }

        #endregion

        private Muc<ConfigurableDeviceDto> muc;

        /// <summary>
        /// Configure configuration parameters (setup of bindings between field and the camera(s).)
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
                        this.OnPropertiesChanged(property);
                    });

            bool registerAsAddMode = mode == AddOrEditMode.Add;
            muc.Register(device => device.Address, registerAsAddMode, "---");
            muc.Register(device => device.Port, registerAsAddMode, "---");
            muc.Register(device => device.UserName, registerAsAddMode, "---");
            // Password and its changed flag are registered with null instead of "---", so no
            // placeholder text is passed for them.
            muc.Register(device => device.Password, registerAsAddMode, null);
            muc.Register(device => device.IsPasswordChanged, registerAsAddMode, null);
        }

        /// <summary>
        /// Configure validators.
        /// </summary>
        private void ConfigureValidators()
        {
            // Address and Port are checked only once dirty in the muc, so untouched mixed values
            // are not flagged.
            this.RegisterValidators(
                () => Address, 
                () => muc.IsDirty(device => device.Address), 
                new AddressValidator());

            this.RegisterValidators(
                () => Port, 
                () => muc.IsDirty(device => device.Port), 
                new PortValidator());

            // UserName gets no dirty condition in this registration, unlike Address and Port.
            this.RegisterValidators(() => UserName, new UserNameValidator());
        }
    }
}
