/*
 * Code-behind that only loads the dialog's XAML-defined components through InitializeComponent.
 */
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Storage.Management.UI
{
  public partial class AddRecordingStorageDialog
  {
    public AddRecordingStorageDialog()
    {
      InitializeComponent();
    }
  }
}
