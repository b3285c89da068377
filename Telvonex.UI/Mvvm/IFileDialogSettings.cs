namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// The file chosen in an open/save file dialog.
    /// </summary>
    public interface IFileDialogSettings
    {
        string FileName { get; set; }
    }
}
