namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// What an open/save file dialog starts with and, after it closes, what was chosen.
    /// </summary>
    public abstract class FileDialogSettings : IFileDialogSettings
    {
        public string Title { get; set; }

        public string Filter { get; set; }

        public int FilterIndex { get; set; } = 1;

        public string InitialDirectory { get; set; }

        public bool RestoreDirectory { get; set; }

        public string DefaultExt { get; set; }

        public bool AddExtension { get; set; } = true;

        public bool ValidateNames { get; set; } = true;

        public bool CheckFileExists { get; set; }

        public string FileName { get; set; }

        public string[] FileNames { get; set; } = new string[0];
    }
}
