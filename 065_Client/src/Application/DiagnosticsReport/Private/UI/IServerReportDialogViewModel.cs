namespace Client.Application.DiagnosticsReport.Private.UI
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Interface for server report view model.
    /// </summary>
    public interface IServerReportDialogViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Gets the window title
        /// </summary>
        string WindowTitle { get; }

        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file path to store the output
        /// </summary>
        string FolderPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include database or not
        /// </summary>
        bool IncludeDB { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to open the folder when export is complete 
        /// </summary>
        bool OpenFolder { get; set; }
    }
}
