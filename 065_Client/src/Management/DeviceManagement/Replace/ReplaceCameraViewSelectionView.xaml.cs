/*
 * Code-behind for the camera-view mapping view; besides loading its XAML it supplies the dialog
 * settings that register the "From" and "To" columns with their default widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows.Controls;

namespace Client.Management.DeviceManagement.Replace
{
  /// <summary>
  /// Interaction logic for ReplaceCameraViewSelectionView.xaml
  /// </summary>
  public partial class ReplaceCameraViewSelectionView : UserControl
  {
    /// <summary>
    /// Acquired once per type by the static initializer, with GetColumnSettings passed as the
    /// factory for the settings.
    /// </summary>
    public static IDialogSettings Settings {
      get;
    } = DialogSettingsFactory.Acquire<ReplaceCameraViewSelectionView>(GetColumnSettings);

    public ReplaceCameraViewSelectionView()
    {
      this.InitializeComponent();
    }

    private static DialogSettings GetColumnSettings()
    {
      DialogSettings cs = new DialogSettings();
      cs.Register("From", DefaultColumnWidths.ReplaceDeviceFrom, true);
      cs.Register("To", DefaultColumnWidths.ReplaceDeviceTo, true);

      return cs;
    }
  }
}
