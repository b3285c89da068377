/*
 * WPF user control for storage management whose code-behind only loads its markup and exposes
 * shared dialog settings. GetColumnSettings is passed to DialogSettingsFactory.Acquire as a
 * delegate that builds the default columns.
 */
using System.Windows;
using System.Windows.Controls;

using Telvonex;
using Telvonex.ClientCommunication;
using Telvonex.MediaStreaming;
using Telvonex.Net;
using Client.Common;
using Client.Common.UI.Controls.MasterDetail;
using Client.Configuration.Application.Settings.DialogConfiguration;



namespace Client.Configuration.Storage.Management.UI
{
  /// <summary>
  /// Interaction logic for StorageManagementView.xaml
  /// </summary>
  public partial class StorageManagementView : UserControl
  {
    public StorageManagementView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Static, so every instance of this view shares one settings object.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<StorageManagementView>(GetColumnSettings);

    private static DialogSettings GetColumnSettings()
    {
      DialogSettings columnSettings = new DialogSettings();
      columnSettings.Register("Location", DefaultColumnWidths.Location, true);
      // RaidStatus reuses the Status default width and is the only column registered with false.
      columnSettings.Register("RaidStatus", DefaultColumnWidths.Status, false);
      columnSettings.Register("RecordingsLimit", DefaultColumnWidths.RecordingsLimit, true);
      columnSettings.Register("Recordings", DefaultColumnWidths.Recordings, true);
      columnSettings.Register("Status", DefaultColumnWidths.Status, true);
      columnSettings.Register("ServerName", DefaultColumnWidths.ServerName, true);
      return columnSettings;
    }
  }
}
