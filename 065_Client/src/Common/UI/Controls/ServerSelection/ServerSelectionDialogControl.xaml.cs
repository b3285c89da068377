/*
 * Code-behind for the dialog's server combo box, whose text is rebound one-way to the selected
 * entry's display name when the box loses focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telvonex.UI.Components.Controls;

namespace Client.Common.UI.Controls.ServerSelection;

public sealed partial class ServerSelectionDialogControl
{
    public ServerSelectionDialogControl()
    {
        InitializeComponent();
    }

    private void Servers_OnLostFocus(object sender, RoutedEventArgs e)
    {
        // SetBinding replaces any typed text, so leaving the box shows the selected entry again.
        Servers.SetBinding(ComboBox.TextProperty, new Binding(nameof(IServerSelectionControlViewModel.SelectedServerViewModel) + '.' + nameof(ServerViewModel.Name)) { Mode = BindingMode.OneWay });
    }
}
