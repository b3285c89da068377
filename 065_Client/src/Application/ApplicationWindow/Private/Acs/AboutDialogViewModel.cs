using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.Properties;
using Client.Properties;

namespace Client.Application.ApplicationWindow.Private.Acs
{
    /// <summary>
    /// The Acs about dialog, also shown as the licence reminder after log-on: then it can't be
    /// closed by the user and closes itself after the display time.
    /// </summary>
    public class AboutDialogViewModel : DialogViewModelBase, global::Client.Application.ApplicationWindow.IAboutDialogViewModel
    {
        private const string ProductHomepage = @"https://www.vendor.example/products/camera-station";
        private const string LicenseAgreement = "LicenseAgreement.rtf";
        private readonly AboutDialogViewModelParameters parameters;
        private DispatcherTimer closeTimer;

        public AboutDialogViewModel(IProductInformation productInformation, AboutDialogViewModelParameters parameters)
        {
            this.parameters = parameters;
            VersionText = Resources.AboutDialogViewModel_ClientVersion.FormatUI(productInformation.ProductVersion);
            CopyrightText = productInformation.Copyright;
            ServerNameText = parameters.IsConnectedToMultipleServers ? null : parameters.ServerName;
            HomePageCommand = new RelayCommand(OpenProductHomepage);
            LicenseAgreementCommand = new RelayCommand(OpenLicenseAgreement);
        }

        public ICommand HomePageCommand { get; }

        public ICommand LicenseAgreementCommand { get; }

        public Visibility ServerNameVisibility => string.IsNullOrEmpty(ServerNameText) ? Visibility.Collapsed : Visibility.Visible;

        public bool CanCloseAboutBox => !parameters.IsAutoClosingAfterTimeout;

        public string VersionText { get; }

        public string ServerNameText { get; }

        public string CopyrightText { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();
            if (parameters.IsAutoClosingAfterTimeout && closeTimer == null)
            {
                closeTimer = new DispatcherTimer { Interval = parameters.DisplayTime };
                closeTimer.Tick += (s, e) =>
                {
                    closeTimer.Stop();
                    Close();
                };
                closeTimer.Start();
            }
        }

        /// <summary>
        /// The licence reminder can't be closed by the user; it closes itself.
        /// </summary>
        protected override void OnCancel()
        {
            if (CanCloseAboutBox)
            {
                base.OnCancel();
            }
        }

        private void OpenProductHomepage()
        {
            Log.Info("ControlEvent -  Open product homepage");
            Client.Common.OS.ShellProcess.Start(ProductHomepage, View.FindOwner(), Resources.OpenProductHomepageError, Resources.About);
        }

        private void OpenLicenseAgreement()
        {
            Log.Info("ControlEvent -  Open license agreement");
            var entryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            Client.Common.OS.ShellProcess.Start(Path.Combine(entryPath, LicenseAgreement), View.FindOwner(), Resources.OpenLicenseAgreementError, Resources.About);
        }
    }
}
