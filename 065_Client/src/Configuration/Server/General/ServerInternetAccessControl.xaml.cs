/*
 * WPF user control code-behind; its constructor just loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Server.General;

public partial class ServerInternetAccessControl : UserControl
{
    public ServerInternetAccessControl() { InitializeComponent(); }
}
