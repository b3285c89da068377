/*
 * Code-behind for the offline license control; its constructor only loads the components defined
 * in XAML.
 */
namespace Client.Configuration.License.Status;

public partial class OfflineLicenseControl
{
    public OfflineLicenseControl()
    {
        InitializeComponent();
    }
}
