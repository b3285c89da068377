using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderEncryption;

public partial class TelvonexRecorderEncryptionView
{
    /// <summary>
    /// Only loads the markup defined in XAML.
    /// </summary>
    public TelvonexRecorderEncryptionView()
    {
        InitializeComponent();
    }
}
