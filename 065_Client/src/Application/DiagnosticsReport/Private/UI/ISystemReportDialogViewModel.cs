using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Application.DiagnosticsReport.Private.UI;

/// <summary>
/// Interface of SystemReportDialogViewModel.
/// </summary>
public interface ISystemReportDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged
{
    /// <summary>
    /// Gets the selected <see cref="ServerId"/>.
    /// </summary>
    ServerId SelectedServerId { get; }

    /// <summary>
    /// Gets the window title.
    /// </summary>
    string WindowTitle { get; }

    /// <summary>
    /// Gets or sets the file name.
    /// </summary>
    string FileName { get; set; }

    /// <summary>
    /// Gets or sets the folder path.
    /// </summary>
    string FolderPath { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the database should be included in the report.
    /// </summary>
    bool IncludeDB { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the screenshot client should be included in the report.
    /// </summary>
    bool IncludeScreenshot { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the folder should be opened when the report is complete.
    /// </summary>
    bool OpenFolder { get; set; }
}
