/*
 * Code-behind for the server status chrome window. A static settings object is acquired once for
 * the type from DialogSettingsFactory, using a builder that registers four columns (address, name,
 * status code and action) with their default widths.
 */
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status;

/// <summary>
/// Interaction logic for ServerStatusDialog.xaml
/// </summary>
public partial class ServerStatusDialog : ChromeWindow
{
    /// <summary>
    /// The static initializer runs once per type, and the builder is passed as a delegate to the
    /// factory rather than called here.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ServerStatusDialog>(CreateDialogSettings);

    private static DialogSettings CreateDialogSettings()
    {
        var window = new DialogSettings();
        window.Register("ServerAddress", DefaultColumnWidths.ServerAddress, true);
        window.Register("ServerName", DefaultColumnWidths.ServerName, true);
        window.Register("StatusCode", DefaultColumnWidths.ServerStatusCode, true);
        window.Register("Action", DefaultColumnWidths.ServerAction, true);
        return window;
    }

    public ServerStatusDialog()
    {
        // Loads the window's XAML-defined content.
        InitializeComponent();
    }
}
