/*
 * Date and time settings window whose constructor just loads its XAML layout.
 */
using Client.Common.RenderWindow;

namespace Client.Management.DateTimeSettings;

public partial class DateTimeSettingsDialog : ChromeWindow
{
    public DateTimeSettingsDialog()
    {
        InitializeComponent();
    }
}
