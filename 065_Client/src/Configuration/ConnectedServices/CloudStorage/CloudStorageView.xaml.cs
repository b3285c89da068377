/*
 * Code-behind that only loads the cloud storage view's XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.CloudStorage
{
  public partial class CloudStorageView : UserControl
  {
    public CloudStorageView()
    {
      InitializeComponent();
    }
  }
}
