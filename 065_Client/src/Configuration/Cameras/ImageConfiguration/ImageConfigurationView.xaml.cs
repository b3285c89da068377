/*
 * Hosts the image configuration page as a WPF user control and supplies the default column layout
 * for its device list. The static Settings object is obtained per view type from
 * DialogSettingsFactory, which is handed GetColumnSettings as the builder for that layout. The
 * view itself only runs its generated InitializeComponent.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Tab;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Configuration.Cameras.ImageConfiguration.UI;
using Client.Configuration.Cameras.OsdSettings;
using Client.Configuration.Cameras.PtzSettings;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.Live;
using Client.Properties;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.ImageConfiguration;

/// <summary>
/// Interaction logic for ImageConfigurationView.xaml
/// </summary>
public partial class ImageConfigurationView : UserControl
{
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ImageConfigurationView>(GetColumnSettings);

    public ImageConfigurationView()
    {
        InitializeComponent();
    }

    private static DialogSettings GetColumnSettings()
    {
        var settings = new DialogSettings();
        // Registers seven device columns by name. Name, Channel and ServerName are visible by
        // default; the other four leave out defaultIsVisible and get whatever default Register
        // applies.
        settings.Register(nameof(DeviceColumn.Name), DefaultColumnWidths.CameraName, defaultIsVisible: true);
        settings.Register(nameof(DeviceColumn.Address), DefaultColumnWidths.DeviceAddress);
        settings.Register(nameof(DeviceColumn.Model), DefaultColumnWidths.DeviceModel);
        settings.Register(nameof(DeviceColumn.Manufacturer), DefaultColumnWidths.DeviceManufacturer);
        settings.Register(nameof(DeviceColumn.Channel), DefaultColumnWidths.Channel, defaultIsVisible: true);
        settings.Register(nameof(DeviceColumn.MacAddress), DefaultColumnWidths.DeviceMacAddress);
        settings.Register(nameof(DeviceColumn.ServerName), DefaultColumnWidths.ServerName, defaultIsVisible: true);
        return settings;
    }
}
