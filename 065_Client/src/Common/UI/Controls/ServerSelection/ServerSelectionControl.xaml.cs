/*
 * Code-behind for the server selection control; once loaded, it connects itself to its view model
 * through ViewServiceBehaviors.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.ServerSelection;

public sealed partial class ServerSelectionControl
{
    public ServerSelectionControl()
    {
        InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
    }
}
