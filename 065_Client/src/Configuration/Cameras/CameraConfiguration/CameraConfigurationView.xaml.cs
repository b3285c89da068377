/*
 * Code-behind for the camera list view. It exposes shared dialog settings whose default column
 * layout comes from a callback handed to the settings factory.
 */
using Client.Common.UI.Controls.Buttons;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.CameraConfiguration;

public partial class CameraConfigurationView : global::System.Windows.Controls.UserControl
{
	public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<CameraConfigurationView>(GetColumnSettings);

	public CameraConfigurationView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Builds the default layout of seven columns, each keyed by name with its width taken from
	/// DefaultColumnWidths: name, address, model, manufacturer, channel, MAC address and server.
	/// </summary>
	private static DialogSettings GetColumnSettings()
	{
		DialogSettings dialogSettings = new DialogSettings();
		dialogSettings.Register("Name", DefaultColumnWidths.CameraName);
		dialogSettings.Register("Address", DefaultColumnWidths.DeviceAddress);
		dialogSettings.Register("Model", DefaultColumnWidths.DeviceModel);
		dialogSettings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer);
		dialogSettings.Register("Channel", DefaultColumnWidths.Channel);
		dialogSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress);
		dialogSettings.Register("ServerName", DefaultColumnWidths.ServerName);
		return dialogSettings;
	}
}
