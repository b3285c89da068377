namespace Client.Configuration.Devices.AddEditDevices
{
    using System;
    using System.Windows;

    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Configuration.Devices.AddEditDevices.Validators;

    using WindowsClientApi.DeviceHandling.Devices.Obsolete;

    /// <summary>
    /// Interaction logic for DeviceSearchResultUserControl.xaml
    /// </summary>
    public partial class DeviceSearchResultUserControl
    {
        /// <summary>
        /// The settings property
        /// </summary>
        private static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(DeviceSearchResultUserControl));

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSearchResultUserControl"/> class.
        /// </summary>
        public DeviceSearchResultUserControl()
        {
            // The factory is given a lambda that builds the default settings; the result is stored
            // in Settings before InitializeComponent runs.
            this.Settings = DialogSettingsFactory.Acquire<DeviceSearchResultUserControl>(
                () =>
                {
                    var settings = new DialogSettings();
                    settings.Register("DeviceName", DefaultColumnWidths.DeviceName);
                    settings.Register("Address", DefaultColumnWidths.DeviceAddress);
                    settings.Register("Port", DefaultColumnWidths.DevicePort);
                    settings.Register("Model", DefaultColumnWidths.DeviceModel);
                    settings.Register("MacAddress", DefaultColumnWidths.DeviceAddressWithIcon);
                    // Status has no shared default width, so it uses a fixed 130.
                    settings.Register("Status", 130);
                    return settings;
                });

            // Runs after Settings is assigned, so the Settings value is already present when the
            // XAML is loaded.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        private IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)this.GetValue(SettingsProperty);
            }

            set
            {
                this.SetValue(SettingsProperty, value);
            }
        }

        /// <summary>
        /// Called when the user control is loaded.
        /// </summary>
        /// <param name="sender">The object which sent the event.</param>
        /// <param name="e">The event arguments</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears any height cap on the device list once the control has loaded, so its height
            // is not limited.
            this.listViewDevices.MaxHeight = Double.PositiveInfinity;
        }
    }
}
