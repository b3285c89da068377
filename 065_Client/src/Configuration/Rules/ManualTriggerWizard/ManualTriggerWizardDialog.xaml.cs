namespace Client.Configuration.Rules.ManualTriggerWizard;

using Client.Common.RenderWindow;

/// <summary>
/// The action button wizard; its pages come from the wizard control of ManualTriggerWizardDialogViewModel.
/// </summary>
public partial class ManualTriggerWizardDialog : ChromeWindow
{
    public ManualTriggerWizardDialog()
    {
        InitializeComponent();
    }
}
