/*
 * Code-behind for the resizable dialog that lists device users. The constructor acquires dialog
 * settings for this dialog type, with default widths for the address, user name, role and PTZ
 * columns, before the XAML is loaded. Resizing is set up once the window has loaded.
 */
using System.Windows;
using Telvonex.UI;
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.DevicePassword.Internal
{
  /// <summary>
  /// Interaction logic for ListUsersDialog.xaml
  /// </summary>
  public partial class ListUsersDialog : ChromeWindow
  {
    /// <summary>
    /// Settings is registered as a dependency property so that XAML bindings can read it from the
    /// window.
    /// </summary>
    private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(ListUsersDialog));

    public ListUsersDialog()
    {
      // This assignment comes before InitializeComponent so that bindings created while the XAML
      // loads already find the settings.
      this.Settings = DialogSettingsFactory.Acquire<ListUsersDialog>(GetColumnSettings);
      InitializeComponent();
    }

    private IDialogSettings Settings
    {
      get { return (IDialogSettings)GetValue(SettingsProperty); }
      set { SetValue(SettingsProperty, value); }
    }

    private static DialogSettings GetColumnSettings()
    {
      var columnSettings = new DialogSettings();
      columnSettings.Register("Address", DefaultColumnWidths.DeviceAddress, true);
      columnSettings.Register("UserName", DefaultColumnWidths.UserName, true);
      columnSettings.Register("Role", DefaultColumnWidths.RoleName, true);
      columnSettings.Register("PtzControl", DefaultColumnWidths.PtzControl, true);
      return columnSettings;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      WindowHelper.SetupResizing(this);
    }
  }
}
