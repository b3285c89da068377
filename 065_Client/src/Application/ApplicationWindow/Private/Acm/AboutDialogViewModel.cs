/*
 * Backs an About dialog. The constructor reads the product details once, formats the version text
 * and wires two commands, each of which opens an external target through the shell. The
 * parameterless constructor fetches the product information from the static settings lookup and
 * chains to the injecting constructor, so both end in the same state. Each command handler logs
 * the click, then passes the target, the dialog's owning window and an error message and title
 * resource to ShellProcess.Start, which is given what to show if opening fails.
 */
using System.IO;
using System.Reflection;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Application.ApplicationWindow.Private.Acm;
using Client.Common;
using Client.Properties;
using JetBrains.Annotations;
using CA.Core.Properties;
using Acs = CA.Core.OS;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    public class AboutDialogViewModel : DialogViewModelBase, IAboutDialogViewModel
    {
        /// <summary>
        /// Homepage address that OpenProductHomepage passes unchanged to the shell.
        /// </summary>
        private static readonly string ProductHomepage = @"https://www.vendor.example/products/device-manager";        
        /// <summary>
        /// Bare file name. OpenLicenseAgreement resolves it against the entry assembly's folder,
        /// not the current working directory.
        /// </summary>
        private static readonly string LicenseAgreement = "LicenseAgreement.rtf";
        private readonly IProductInformation productInformation;

        public AboutDialogViewModel() : this(SettingsService.Get<IProductInformation>())
        {
            
        }

        public AboutDialogViewModel(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
            // The version text is formatted once here and stored. ProductName, by contrast, reads
            // the product information on every access.
            ClientVersion = Resources.AboutDialogViewModel_ClientVersion.FormatUI(productInformation.ProductVersion);
            Copyright = productInformation.Copyright;
            // The handlers take an object parameter and ignore it, so binding a CommandParameter
            // has no effect.
            ProductHomepageCommand = new RelayCommand(OpenProductHomepage);
            LicenseAgreementCommand = new RelayCommand(OpenLicenseAgreement);
        }

        public string ClientVersion
        {
            get { return Property(() => ClientVersion); }
            private set { Property(() => ClientVersion, value); }
        }

        public string Copyright
        {
            get { return Property(() => Copyright); }
            private set { Property(() => Copyright, value); }
        }

        public ICommand ProductHomepageCommand
        {
            get { return Property(() => ProductHomepageCommand); }
            private set { Property(() => ProductHomepageCommand, value); }
        }

        public ICommand LicenseAgreementCommand
        {
            get { return Property(() => LicenseAgreementCommand); }
            private set { Property(() => LicenseAgreementCommand, value); }
        }

        public string ProductName => productInformation.ProductName;

        private void OpenProductHomepage(object parameter)
        {
            Log.Info("ControlEvent -  Open product homepage");
            Client.Common.OS.ShellProcess.Start(ProductHomepage, View.FindOwner(), Resources.OpenProductHomepageError, Resources.About);
        }

        private void OpenLicenseAgreement(object parameter)
        {
            Log.Info("ControlEvent -  Open license agreement");
            // Example: if the entry assembly is at C:\App\Client.exe, entryPath is C:\App and the
            // file opened is C:\App\LicenseAgreement.rtf.
            var entryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var licenseFilePath = Path.Combine(entryPath, LicenseAgreement);
            Client.Common.OS.ShellProcess.Start(licenseFilePath, View.FindOwner(), Resources.OpenLicenseAgreementError,
                Resources.About);
        }
    }
}
