/*
 * Code-behind for a ChromeWindow dialog whose only work is loading its XAML markup.
 */
using Client.Common.RenderWindow;

namespace Client.Common.AoaSettings;

public partial class AoaSettingsWebDialog : ChromeWindow
{
    public AoaSettingsWebDialog()
    {
        this.InitializeComponent();
    }
}
