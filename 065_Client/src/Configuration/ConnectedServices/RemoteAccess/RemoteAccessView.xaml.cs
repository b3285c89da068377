/*
 * Code-behind for the remote access view; its constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    public partial class RemoteAccessView : UserControl
    {
        public RemoteAccessView()
        {
            InitializeComponent();
        }
    }
}
