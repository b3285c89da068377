/*
 * Code-behind for the decoders permission tab view: it loads its XAML and exposes one static set
 * of dialog settings from DialogSettingsFactory, with the DecoderName and DecoderAccess columns
 * registered at their default widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows.Controls;
using DialogSettingsFactory = Client.Configuration.Application.Settings.DialogConfiguration.DialogSettingsFactory;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs;

public partial class UserPermissionDecodersTabView : UserControl
{
    /// <summary>
    /// Initialized once per type, with CreateColumnSettings handed to the factory as the builder.
    /// </summary>
    public static IDialogSettings Settings { get; } =
        DialogSettingsFactory.Acquire<UserPermissionDecodersTabView>(CreateColumnSettings);

    public UserPermissionDecodersTabView()
    {
        InitializeComponent();
    }

    private static DialogSettings CreateColumnSettings()
    {
        var settings = new DialogSettings();
        settings.Register("DecoderName",
            DefaultColumnWidths.DecoderName, true);
        settings.Register("DecoderAccess",
            DefaultColumnWidths.DecoderAccessPrivilege, true);
        return settings;
    }
}
