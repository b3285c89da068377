namespace Client.Configuration.Rules.ManualTriggerWizard;

using Client.Common.RenderWindow;

/// <summary>
/// Edits an action button (label, tooltip, toggle) and the cameras and maps it is placed on.
/// </summary>
public partial class EditButtonConfigurationDialog : ChromeWindow
{
    public EditButtonConfigurationDialog()
    {
        InitializeComponent();
    }
}
