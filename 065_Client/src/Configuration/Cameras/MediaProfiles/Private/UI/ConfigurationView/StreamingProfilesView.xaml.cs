/*
 * WPF user control for streaming profiles, with one static settings object per type that holds ten
 * named columns, each with a default width.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
	/// <summary>
	/// Interaction logic for StreamingProfilesView.xaml
	/// </summary>
	public partial class StreamingProfilesView : UserControl
	{
		/// <summary>
		/// Built once as a static initializer; GetColumnSettings is handed over as a method group,
		/// so the factory decides when the column list gets built.
		/// </summary>
		public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<StreamingProfilesView>(GetColumnSettings);

		public StreamingProfilesView()
		{
			InitializeComponent();
		}

		private static DialogSettings GetColumnSettings()
		{
			var dialogSettings = new DialogSettings();
			// Name, the three quality columns, Audio and ServerName pass true as the third
			// argument, while the four device columns leave it out.
			dialogSettings.Register("Name", DefaultColumnWidths.CameraName, true);
			dialogSettings.Register("Address", DefaultColumnWidths.DeviceAddress);
			dialogSettings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer);
			dialogSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress);
			dialogSettings.Register("Model", DefaultColumnWidths.DeviceModel);
			dialogSettings.Register("Low", DefaultColumnWidths.QualityLow, true);
			dialogSettings.Register("Medium", DefaultColumnWidths.QualityMedium, true);
			dialogSettings.Register("High", DefaultColumnWidths.QualityHigh, true);
			dialogSettings.Register("Audio", DefaultColumnWidths.Audio, true);
			dialogSettings.Register("ServerName", DefaultColumnWidths.ServerName, true);
			return dialogSettings;
		}
	}
}
