namespace Client.Common.UI.Dialogs;

using Client.Common.RenderWindow;

/// <summary>
/// Interaction logic for SetHttpsConfigurationDialog.xaml
/// </summary>
public partial class SetHttpsConfigurationDialog : ChromeWindow
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SetHttpsConfigurationDialog"/> class.
    /// </summary>
    public SetHttpsConfigurationDialog()
    {
        // The constructor only loads the XAML layout. No data context is set here.
        this.InitializeComponent();
    }
}
