namespace Telvonex.UI.Mvvm
{
    public class OpenFileDialogSettings : FileDialogSettings
    {
        public OpenFileDialogSettings()
        {
            this.CheckFileExists = true;
        }

        public bool MultipleSelect { get; set; }
    }
}
