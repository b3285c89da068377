/*
 * Code-behind for the storage selection control. It keeps one static set of column settings,
 * obtained from DialogSettingsFactory for this view type with GetColumnSettings passed as the
 * builder of the default columns and widths.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.Record.UI.Storage;

public partial class StorageSelectionView : UserControl
{
    /// <summary>
    /// Static, so the settings are shared by all instances of this view. GetColumnSettings is
    /// passed as a delegate, so the factory decides when the defaults are built.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<StorageSelectionView>(GetColumnSettings);

    public StorageSelectionView()
    {
        this.InitializeComponent();
    }


    /// <summary>
    /// Registers each column key with its default width. Some calls pass a third argument of false.
    /// The nameof keys resolve to the plain member names, such as "Name".
    /// </summary>
    private static DialogSettings GetColumnSettings()
    {
        var settings = new DialogSettings();
        settings.Register(nameof(Name), DefaultColumnWidths.CameraName);
        settings.Register("Address", DefaultColumnWidths.DeviceAddress, false);
        settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, false);
        settings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer, false);
        settings.Register("Model", DefaultColumnWidths.DeviceModel, false);
        settings.Register("UsedStorage", DefaultColumnWidths.UsedStorage);
        settings.Register("Location", DefaultColumnWidths.Location);
        settings.Register(nameof(RetentionTime), DefaultColumnWidths.RetentionTime);
        settings.Register("OldestRecording", DefaultColumnWidths.OldestRecording);
        settings.Register("Failover", DefaultColumnWidths.Failover);
        settings.Register(nameof(DownloadEdgeStorage), DefaultColumnWidths.DownloadEdgeStorage);
        settings.Register("Fallback", DefaultColumnWidths.Fallback);
        settings.Register("ServerName", DefaultColumnWidths.ServerName);
        return settings;
    }
}
