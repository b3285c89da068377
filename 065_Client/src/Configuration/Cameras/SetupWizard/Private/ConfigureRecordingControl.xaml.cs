/*
 * Code-behind for the recording configuration control. After the XAML loads, it obtains column
 * settings from DialogSettingsFactory under the key ConfigureRecordingControl, passing
 * CreateDialogSettings to build them. The settings sit in a private dependency property, so the
 * element holds them as a WPF property value. CreateDialogSettings registers four columns with
 * their default widths.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public partial class ConfigureRecordingControl
    {        
        /// <summary>
        /// Registered under the name Settings with this control as owner; the private wrapper below
        /// is the only code accessor.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings",
            typeof(IDialogSettings), typeof(ConfigureRecordingControl));

        public ConfigureRecordingControl()
        {
            InitializeComponent();
            Settings = DialogSettingsFactory.Acquire("ConfigureRecordingControl", CreateDialogSettings);
        }

        private IDialogSettings Settings
        {
            get { return (IDialogSettings) GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        private static DialogSettings<ConfigureRecordingControl> CreateDialogSettings()
        {
            var settings = new DialogSettings<ConfigureRecordingControl>();

            // Registers the columns Checkbox, DiskPath, InstalledCameras and TotalDiskSize in that
            // order, each with its width from DefaultColumnWidths.
            settings.Columns.Register("Checkbox", DefaultColumnWidths.CheckBox, true);
            settings.Columns.Register("DiskPath", DefaultColumnWidths.DiskPath, true);
            settings.Columns.Register("InstalledCameras", DefaultColumnWidths.InstalledCameras, true);
            settings.Columns.Register("TotalDiskSize", DefaultColumnWidths.TotalDiskSize, true);

            return settings;
        }        
    }
}
