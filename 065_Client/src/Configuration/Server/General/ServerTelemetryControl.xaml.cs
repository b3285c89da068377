/*
 * WPF user control code-behind whose constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Server.General;

public partial class ServerTelemetryControl : UserControl
{
    public ServerTelemetryControl() { InitializeComponent(); }
}
