/*
 * Code-behind for a WPF user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Server.Diagnostics;

public partial class DiagnosticsView : UserControl
{
    public DiagnosticsView() { InitializeComponent(); }
}
