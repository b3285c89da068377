/*
 * Code-behind for the user permission page view; its static Settings holds the page's dialog
 * settings, built by CreateColumnSettings when the type is initialised.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage;

public partial class UserPermissionPageView : UserControl
{
    public UserPermissionPageView()
    {
        InitializeComponent();
    }

    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<UserPermissionPageView>(CreateColumnSettings);

    private static DialogSettings CreateColumnSettings()
    {
        var settings = new DialogSettings();
        // Registers the six list columns, each under a string key with its default width from
        // DefaultColumnWidths; the boolean argument is true for every column.
        settings.Register("IdentityIcon", DefaultColumnWidths.IdentityTypeIcon, true);
        settings.Register("Name", DefaultColumnWidths.IdentityName, true);
        settings.Register("Domain", DefaultColumnWidths.DomainName, true);
        settings.Register("Role", DefaultColumnWidths.RoleName, true);
        settings.Register("Details", DefaultColumnWidths.IdentityDetails, true);
        settings.Register("Server", DefaultColumnWidths.ServerName, true);

        return settings;
    }
}
