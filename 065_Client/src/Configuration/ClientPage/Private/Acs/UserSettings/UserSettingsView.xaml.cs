/*
 * Code-behind that only loads the user settings view's XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.ClientPage.Private.Acs.UserSettings
{
  public partial class UserSettingsView : UserControl
  {
    public UserSettingsView()
    {
      InitializeComponent();
    }
  }
}
