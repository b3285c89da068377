using System.Windows.Controls;

namespace Client.Configuration.LicenseNew.Private;

/// <summary>
/// Interaction logic for PreallocatedStatusControl.xaml
/// </summary>
public partial class PreallocatedStatusControl : UserControl
{
    /// <summary>
    /// Only loads the XAML. This control has no other code-behind.
    /// </summary>
    public PreallocatedStatusControl()
    {
        InitializeComponent();
    }
}
