/*
 * View model of the dialog that announces a newer release. It receives the current and available
 * version texts, fills its display strings from resources, and opens the product homepage on
 * request. DontShowAgain starts false and is only held here; nothing in this class stores it or
 * acts on it.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.OS;
using CA.Core.Properties;

namespace Client.Application.LogOn.Private.NewVersionAlert
{
    internal class NewVersionAlertDialogViewModel : DialogViewModelBase
    {
        private readonly IProductInformation productInformation;

        public NewVersionAlertDialogViewModel(
            string currentVersionText,
            string newAvailableVersionText,
            IProductInformation productInformation)
        {
            this.CurrentVersion = currentVersionText;
            this.NewAvailableVersion = newAvailableVersionText;
            this.productInformation = productInformation;
            this.ProductHomepageCommand = new RelayCommand(this.OnTelvonexDeviceManagerHyperLinkClick);

            this.DontShowAgain = false;

            this.NewVersionAvailableText = Client.Properties.Resources.NewVersionAlertDialogViewModel_NewVersionAvailable;
            this.NewVersionCanBeDownloadedAtText = Client.Properties.Resources.NewVersionAlertDialogViewModel_NewVersionCanBeDownloadedAt;
            // Only this text is formatted, with currentVersionText passed to FormatUI; the other
            // three resource strings are used as they are.
            this.YouAreCurrentlyRunningVersionText = Client.Properties.Resources.NewVersionAlertDialogViewModel_YouAreCurrentlyRunningVersion.FormatUI(currentVersionText);
            this.DontShowAgainText = Client.Properties.Resources.NewVersionAlertDialogViewModel_DontShowAgainUntil;
        }

        public string NewAvailableVersion { get; }

        public string CurrentVersion { get; }

        public bool DontShowAgain { get; set; }

        /// <summary>
        /// The command and the texts are read and written through the base class's Property helper,
        /// and their private setters mean only the constructor sets them.
        /// </summary>
        public ICommand ProductHomepageCommand
        {
            get { return this.Property(() => this.ProductHomepageCommand); }
            private set { this.Property(() => this.ProductHomepageCommand, value); }
        }

        /// <summary>
        /// Read from the product information on each access rather than stored.
        /// </summary>
        public string Title => this.productInformation.ProductName;

        public string NewVersionAvailableText
        {
            get { return this.Property(() => this.NewVersionAvailableText); }
            private set { this.Property(() => this.NewVersionAvailableText, value); }
        }

        public string NewVersionCanBeDownloadedAtText
        {
            get { return this.Property(() => this.NewVersionCanBeDownloadedAtText); }
            private set { this.Property(() => this.NewVersionCanBeDownloadedAtText, value); }
        }

        public string YouAreCurrentlyRunningVersionText
        {
            get { return this.Property(() => this.YouAreCurrentlyRunningVersionText); }
            private set { this.Property(() => this.YouAreCurrentlyRunningVersionText, value); }
        }

        public string DontShowAgainText
        {
            get { return this.Property(() => this.DontShowAgainText); }
            private set { this.Property(() => this.DontShowAgainText, value); }
        }

        /// <summary>
        /// The same homepage address that the command opens, exposed for display.
        /// </summary>
        public string ProductPageLink => UrlLinks.ProductHomepage;

        /// <summary>
        /// Ignores the command parameter; ShellProcess.Start gets the homepage, the owner window
        /// found from View, and the error text and About caption resources.
        /// </summary>
        private void OnTelvonexDeviceManagerHyperLinkClick(object parameter)
        {
            Client.Common.OS.ShellProcess.Start(UrlLinks.ProductHomepage, this.View.FindOwner(), Client.Properties.Resources.OpenProductHomepageError, Client.Properties.Resources.About);
        }
    }
}
