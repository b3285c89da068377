namespace Client.Management.Acap.Private.UI.SelectApplication;

using System.Windows.Input;
using CA.Core.Acap;
using Client.Common.UI.Wizard;

/// <summary>
/// View interface for the select application page in the install wizard.
/// </summary>
interface ISelectApplicationControlViewModel : IWizardPage<InstallWizardState>
{
    #region Public properties

    /// <summary>
    /// Gets the command that opens the file browser.
    /// </summary>
    ICommand OpenFileBrowserCommand { get; }

    /// <summary>
    /// Gets or sets the type of the application.
    /// </summary>
    /// <value>
    /// The type of the application.
    /// </value>
    AcapType AcapType { get; set; }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    string FileName { get; set; }

    #endregion
}
