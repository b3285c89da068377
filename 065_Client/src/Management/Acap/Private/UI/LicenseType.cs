namespace Client.Management.Acap.Private.UI;

// ReSharper disable CommentTypo
/// <summary>
/// Types of license in the install wizard.
/// </summary>
enum LicenseType
{
    /// <summary>
    /// Continue without any license will be visible at view first ("no license" or "register later"), even as it's the second option according to spec.
    /// </summary>
    Register,

    /// <summary>
    /// Shown first in the view even though it is declared second, so the declared order does not
    /// match the display order.
    /// </summary>
    NoLicenseOrRegisterLater,
    None,
    RequiresLicense,
    TrialOnly,
}
