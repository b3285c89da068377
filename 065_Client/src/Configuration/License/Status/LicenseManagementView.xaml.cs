/*
 * Code-behind for the license management view; its constructor only loads the components defined
 * in XAML.
 */
namespace Client.Configuration.License.Status;

public partial class LicenseManagementView
{
    public LicenseManagementView()
    {
        InitializeComponent();
    }
}
