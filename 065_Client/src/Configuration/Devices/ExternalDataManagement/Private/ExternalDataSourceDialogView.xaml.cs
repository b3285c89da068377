/*
 * Code-behind for the add and edit source dialog: once the window has loaded, keyboard focus is
 * moved to the name text box.
 */
namespace Client.Configuration.Devices.ExternalDataManagement.Private;

using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;

public partial class ExternalDataSourceDialogView : ChromeWindow
{
    public ExternalDataSourceDialogView()
    {
        InitializeComponent();
    }

    public void WindowLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
        FocusManager.SetFocusedElement(this, NameTextBox);
    }
}
