namespace Client.Configuration.Rules.ArrangeButtons.Private;

using Client.Common.RenderWindow;

/// <summary>
/// Orders the action buttons shown on a camera (IArrangeForCameraDialogViewModel).
/// </summary>
public partial class ArrangeForCameraDialog : ChromeWindow
{
    public ArrangeForCameraDialog()
    {
        InitializeComponent();
    }
}
