namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Dialog view model for the about box.
    /// </summary>
    public interface IAboutDialogViewModel : Telvonex.UI.Mvvm.IDialogViewModelBase
    {
        System.Windows.Input.ICommand HomePageCommand { get; }
        System.Windows.Input.ICommand LicenseAgreementCommand { get; }
        System.Windows.Input.ICommand CloseCommand { get; }
        /// <summary>
        /// Lets the view hide the server name row.
        /// </summary>
        System.Windows.Visibility ServerNameVisibility { get; }

        bool CanCloseAboutBox { get; }

        string VersionText { get; }

        string ServerNameText { get; }

        string CopyrightText { get; }
    }
}
