using Client.Common.RenderWindow;

namespace Client.Management.DevicePassword.Internal
{
  /// <summary>
  /// Interaction logic for RemoveUserDialog.xaml
  /// </summary>
  public partial class RemoveUserDialog : ChromeWindow
  {
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the RemoveUserDialog class.
    /// </summary>
    public RemoveUserDialog()
    {
      // The layout binds Title, Users and SelectedUser from the view model set as DataContext.
      InitializeComponent();
    }

    #endregion Constructors
  }
}
