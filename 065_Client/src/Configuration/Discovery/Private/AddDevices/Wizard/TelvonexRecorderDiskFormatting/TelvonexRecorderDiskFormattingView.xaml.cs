/*
 * Code-behind for the recorder disk formatting view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderDiskFormatting;

public partial class TelvonexRecorderDiskFormattingView
{
    public TelvonexRecorderDiskFormattingView()
    {
        InitializeComponent();
    }
}
