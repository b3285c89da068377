/*
 * Code-behind for the ready-to-install page that attaches column settings to the control when it
 * is constructed.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall
{
	using System.Windows;
	using System.Windows.Controls;

	using Client.Configuration.Application.Settings.DialogConfiguration;

	public partial class ReadyToInstallControl
	{
		/// <summary>
		/// The field is registered as a dependency property, so the settings are held per control
		/// instance through GetValue and SetValue.
		/// </summary>
		private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(ReadyToInstallControl));

		public ReadyToInstallControl()
		{
			this.InitializeComponent();

			// This runs after InitializeComponent. CreateDialogSettings is passed as a factory,
			// and Acquire is keyed by this control's type.
			Settings = DialogSettingsFactory.Acquire<ReadyToInstallControl>(CreateDialogSettings);
		}

		private IDialogSettings Settings
		{
			get { return (IDialogSettings)GetValue(SettingsProperty); }
			set { SetValue(SettingsProperty, value); }
		}

		private static DialogSettings CreateDialogSettings()
		{
			var settings = new DialogSettings();

			// Four columns are registered: address, port, MAC and model. Each gets its default
			// width from DefaultColumnWidths and the flag true.
			settings.Register("Address", DefaultColumnWidths.DeviceAddressWithIcon, true);
			settings.Register("Port", DefaultColumnWidths.DevicePort, true);
			settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
			settings.Register("Model", DefaultColumnWidths.DeviceModel, true);

			return settings;
		}
	}
}
