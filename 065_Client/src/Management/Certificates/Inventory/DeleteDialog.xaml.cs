/*
 * Code-behind for a window that lists certificate devices in expandable groups. Column widths and
 * visibility come from settings that are built once per type through a factory callback.
 * Double-clicking a group item forwards its content to the details command of the view model. The
 * window also records each group's expanded state by group name, so that expanders which are
 * loaded again get their last state back.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificates.Inventory;

/// <summary>
/// Interaction logic for DeleteDialog.xaml.
/// </summary>
public partial class DeleteDialog : ChromeWindow
{
    /// <summary>
    /// This is static, so the settings are acquired once and shared by every DeleteDialog instance.
    /// GetColumnSettings is passed as the callback that supplies the defaults.
    /// </summary>
    private static readonly IDialogSettings settings =
        DialogSettingsFactory.Acquire<DeleteDialog>(GetColumnSettings);

    /// <summary>
    /// This is per instance, so the remembered expansion state is lost when the dialog is closed.
    /// </summary>
    private readonly Dictionary<string, bool> expandedGroups = new();

    /// <summary>
    /// Creates an instance of <see cref="DeleteDialog"/>.
    /// </summary>
    public DeleteDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gets the column <see cref="DialogSettings"/>.
    /// </summary>
    public static IDialogSettings Settings => settings;

    private static DialogSettings GetColumnSettings()
    {
        var columnSettings = new DialogSettings();

        columnSettings.Register("Name", DefaultColumnWidths.DeviceName);
        columnSettings.Register("InUse", DefaultColumnWidths.CertificateInUse);
        // MacAddress is the only column hidden by default.
        columnSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, defaultIsVisible: false);
        columnSettings.Register("IpAddress", DefaultColumnWidths.DeviceAddress);
        columnSettings.Register("Hostname", DefaultColumnWidths.DeviceHostName);
        columnSettings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo);
        columnSettings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy);
        columnSettings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo);

        return columnSettings;
    }

    private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Nothing happens unless the sender is a GroupItem and the DataContext is a
        // ViewCertificatesViewModel.
        if ((sender is GroupItem viewItem) && (DataContext is ViewCertificatesViewModel viewModel))
        {
            viewModel.DetailsCommand.Execute(viewItem.Content);
        }
    }
    
    private void OnExpanderLoaded(object sender, RoutedEventArgs e)
    {
        var expander = (Expander)sender;
        string groupName = ((CollectionViewGroup)expander.DataContext).Name.ToString();
        // A group with no recorded state starts expanded.
        if (!expandedGroups.TryGetValue(groupName, out bool isExpanded))
        {
            isExpanded = true;
        }

        expander.IsExpanded = isExpanded;
    }

    /// <summary>
    /// Both the expand handler and the collapse handler store the expander's current state, so the
    /// dictionary follows every toggle.
    /// </summary>
    private void OnExpanderExpanded(object sender, RoutedEventArgs e)
    {
        this.UpdateExpandedGroups(sender);
    }

    private void OnExpanderCollapsed(object sender, RoutedEventArgs e)
    {
        this.UpdateExpandedGroups(sender);
    }

    private void UpdateExpandedGroups(object sender)
    {
        var expander = (Expander)sender;
        // Groups are keyed by the text of their name, so two groups whose names print the same
        // share one entry.
        string groupName = ((CollectionViewGroup)expander.DataContext).Name.ToString();
        this.expandedGroups[groupName] = expander.IsExpanded;
    }
}
