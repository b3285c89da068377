using System.Windows.Input;

namespace Client.Application.StatusBar
{
    /// <summary>
    /// Status-bar item for a license or registration that is still needed.
    /// </summary>
    public interface ILicenseStatusViewModel
    {
        /// <summary>
        /// True while a license or registration is still needed.
        /// </summary>
        bool LicenseOrRegistrationNeed { get; set; }

        ICommand LicenseCommand { get; }

        /// <summary>
        /// Text shown in the status bar.
        /// </summary>
        string LicenseText { get; set; }
    }
}
