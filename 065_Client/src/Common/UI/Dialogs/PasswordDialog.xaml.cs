using Client.Common.RenderWindow;

namespace Client.Common.UI.Dialogs;

public partial class PasswordDialog : ChromeWindow
{
    /// <summary>
    /// No code of its own; both password boxes and Close live in the XAML.
    /// </summary>
    public PasswordDialog()
    {
        this.InitializeComponent();
    }
}
