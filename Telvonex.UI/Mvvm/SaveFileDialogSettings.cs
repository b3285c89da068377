namespace Telvonex.UI.Mvvm
{
    public class SaveFileDialogSettings : FileDialogSettings
    {
        public bool OverwritePrompt { get; set; } = true;
    }
}
