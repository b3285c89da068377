using System.Windows.Controls;

namespace Client.Common.Reconnection
{
    /// <summary>
    /// Covers the workspace while the connection to a server is being re-established or has failed
    /// (IReconnectionControlViewModel), with the details and disconnect-all commands.
    /// </summary>
    public partial class ReconnectionControl : UserControl
    {
        public ReconnectionControl()
        {
            InitializeComponent();
        }
    }
}
