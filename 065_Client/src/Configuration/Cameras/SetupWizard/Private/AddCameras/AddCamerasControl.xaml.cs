using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    /// <summary>
    /// Interaction logic for AddCamerasControl.xaml.
    /// </summary>
    public partial class AddCamerasControl
    {
        /// <summary>
        /// Identifies the <see cref="Settings"/> property.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty =
          DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(AddCamerasControl));

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCamerasControl"/> class.
        /// </summary>
        public AddCamerasControl()
        {
            InitializeComponent();

            // Settings are looked up under the "AddCamerasControl" key, and the factory runs only
            // when no stored layout exists. Renaming the key loses the user's saved column widths.
            Settings = DialogSettingsFactory.Acquire<
                AddCamerasControl>("AddCamerasControl", CreateDialogSettings);
        }

        /// <summary>
        /// Gets or sets the settings of this dialog.
        /// </summary>
        private IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Creates the default settings for this dialog.
        /// </summary>
        /// <returns>The default settings for this dialog.</returns>
        private static DialogSettings<AddCamerasControl> CreateDialogSettings()
        {
            // The registered column names must match the column identifiers used by the search
            // control, or the stored widths will not be applied to them.
            var settings = new DialogSettings<AddCamerasControl>();
            settings.Columns.Register("Name", DefaultColumnWidths.CameraName, true);
            settings.Columns.Register("Address", DefaultColumnWidths.DeviceIpAddress, true);
            settings.Columns.Register("Status", DefaultColumnWidths.DeviceStatus, true);
            settings.Columns.Register("SerialNumber", DefaultColumnWidths.DeviceSerialNumber, true);
            settings.Columns.Register("Model", DefaultColumnWidths.DeviceModel, true);
            return settings;
        }
    }
}
