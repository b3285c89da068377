/*
 * Code-behind for the encryption password wizard page's view; the constructor only loads its XAML
 * layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.AcrEncryption
{
    // Interaction logic for AcrEncryptionView.xaml
    public partial class AcrEncryptionView : UserControl
    {
        public AcrEncryptionView()
        {
            InitializeComponent();
        }
    }
}
