namespace Client.Management.Acap.Private.UI.SelectLicenseType;

using Client.Common.UI.Wizard;
// ReSharper disable CommentTypo

/// <summary>
/// View interface for the main view of the install wizard.
/// </summary>
interface ISelectLicenseTypeControlViewModel : IWizardPage<InstallWizardState>
{
    #region Public properties

    /// <summary>
    /// Gets or sets the license type to get in install wizard.
    /// </summary>
    /// <value>
    /// The license type.
    /// </value>
    LicenseType LicenseType { get; set; }

    /// <summary>
    /// Gets or sets whether the user will add a license while installing or not.
    /// </summary>
    /// <value>
    /// True if the user wants to add a license, otherwise false.
    /// </value>
    bool IsRegisterLicense { get; set; }

    /// <summary>
    /// Gets or sets whether the user will not add a license while installing or not.
    /// </summary>
    /// <value>
    /// True if the user doesn't want to add a license, otherwise false.
    /// </value>
    bool IsNoLicenseOrRegisterLater { get; set; }

    #endregion Public properties
}
