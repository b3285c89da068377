namespace Client.Common.UI.Controls
{
    /// <summary>
    /// The button row of a dialog, under the controls namespace the dialogs name it by.
    /// </summary>
    public class ButtonPanel : Telvonex.UI.Controls.Panel.ButtonPanel
    {
    }
}
