namespace Client.Management.Acap.Private.UI.AddLicenses;

using System.Collections.Generic;
using Telvonex.UI.Mvvm;

/// <summary>
/// Lets the user pick license key files and returns their contents, one string per file. The owner
/// view model anchors the file dialog, and a cancelled dialog is expected to yield an empty
/// sequence.
/// </summary>
interface ILicenseKeyFileBrowser
{
    /// <summary>
    /// Retrieves license key file content from one or more files which user selects.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="initialDirectory">The initial directory.</param>
    /// <returns>The results.</returns>
    IEnumerable<string> RetrieveLicenses(IViewModelBase owner, string initialDirectory);
}
