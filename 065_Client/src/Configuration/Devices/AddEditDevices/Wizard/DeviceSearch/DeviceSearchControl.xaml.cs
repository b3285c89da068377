/*
 * Code-behind for the device search grid, which loads the shared column settings for this control
 * type when it is constructed. The settings factory receives CreateDialogSettings to build the
 * defaults for five columns, and the result is kept in a private dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	public partial class DeviceSearchControl : UserControl
	{
		private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register( "Settings", typeof( IDialogSettings ), typeof( DeviceSearchControl ) );

		public DeviceSearchControl()
		{
			InitializeComponent();

			this.Settings = DialogSettingsFactory.Acquire<DeviceSearchControl>( CreateDialogSettings );
		}

		private IDialogSettings Settings
		{
			get => (IDialogSettings)this.GetValue( SettingsProperty );
			set => this.SetValue( SettingsProperty, value );
		}

		private static DialogSettings CreateDialogSettings()
		{
			var dialogSettings = new DialogSettings();
			// Each column is registered by name with its default width. The third argument is true
			// for all five columns.
			dialogSettings.Register( "Address", DefaultColumnWidths.DeviceAddressWithIcon, true );
			dialogSettings.Register( "Port", DefaultColumnWidths.DevicePort, true );
			dialogSettings.Register( "MacAddress", DefaultColumnWidths.DeviceMacAddress, true );
			dialogSettings.Register( "Model", DefaultColumnWidths.DeviceModel, true );
			dialogSettings.Register( "Status", DefaultColumnWidths.DeviceStatus, true );

            return dialogSettings;
		}
    }
}
