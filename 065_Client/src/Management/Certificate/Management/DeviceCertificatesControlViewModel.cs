/*
 * Backs the device certificate list: it loads all device certificates of the selected server into
 * Certificates and runs import, install and delete commands on the user's selection. Event hooks
 * for selection changes and device-change messages are attached in OnLoadedAsync and detached in
 * OnUnloaded, so they work only while the view is loaded. Import, a confirmed delete and any
 * device-change message all end in RefreshCertificatesAsync, which rebuilds the whole list from
 * the server. Install and delete are handed to the install and certificate services together with
 * the current selection.
 */
extern alias Core;
using WindowsClientApi.Common.ServerManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Management.Certificate.Management.Import;
using Client.Management.Certificate.Management.Install;
using Client.Management.Settings;
using Client.Properties;
using Core::CA.Core.IO;
using WindowsClientApi.DeviceHandling.Certificate;
using WindowsClientApi.DeviceHandling.Devices;
using RelayCommandAsync = Telvonex.UI.Mvvm.RelayCommandAsync;
using RelayCommand = Telvonex.UI.Mvvm.RelayCommand;
using IViewService = Telvonex.UI.Mvvm.IViewService;
using CertificatePasswordDialog = Client.Management.Certificates.Install.CertificatePasswordDialog;

namespace Client.Management.Certificate.Management
{
    public class DeviceCertificatesControlViewModel : ViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IInstallCertificatesService installCertificatesService;
        private readonly ICertificateService certificateService;
        /// <summary>
        /// Builds the password dialog model from the raw bytes of the chosen certificate files, one
        /// array per file, in file-dialog order.
        /// </summary>
        private readonly Func<IReadOnlyList<byte[]>, CertificatePasswordDialogViewModel> pwdProvider;
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider;

        public DeviceCertificatesControlViewModel(IViewService viewService,
            IManagementUserSettings managementUserSettings,
            IDot1XCertificateFacade certificateFacade,
            IInstallCertificatesService installCertificatesService,
            ICertificateService certificateService,
            Func<IReadOnlyList<byte[]>, CertificatePasswordDialogViewModel> pwdProvider,
            IEventMessenger eventMessenger,
            IDispatcherService dispatcherService,
            IServerSelectionService serverSelectionService,
            Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider)
        {
            this.viewService = viewService;
            this.managementUserSettings = managementUserSettings;
            this.certificateFacade = certificateFacade;
            this.installCertificatesService = installCertificatesService;
            this.certificateService = certificateService;
            this.pwdProvider = pwdProvider;
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.serverSelectionService = serverSelectionService;
            this.certificateViewModelProvider = certificateViewModelProvider;

            this.Certificates = new ObservableCollection<CertificateViewModel>();
            // Typed as object because it holds the view's selected items, and handlers cast each
            // one to CertificateViewModel.
            this.SelectedCertificates = new ObservableCollection<object>();

            this.ImportCertificatesCommand = new RelayCommandAsync(ImportCertificatesAsync);
            this.InstallCertificatesCommand = new RelayCommandAsync(InstallCertificatesAsync);
            this.DeleteCertificatesCommand = new RelayCommandAsync(DeleteCertificatesAsync);
        }

        public ICommand ImportCertificatesCommand { get; }

        public ICommand InstallCertificatesCommand { get; }

        public ICommand DeleteCertificatesCommand { get; }

        public ObservableCollection<CertificateViewModel> Certificates { get; }

        public ObservableCollection<object> SelectedCertificates { get; }

        public bool CanInstallCertificates
        {
            get { return this.Get<bool>(); }
            private set { this.Set(value); }
        }

        public override async Task OnLoadedAsync()
        {
            this.SelectedCertificates.CollectionChanged += this.OnSelectedCertificatesChanged;
            this.eventMessenger.Subscribe<DevicesChangedEventArgs>(this.HandleDeviceChanged);
            // The first load of the list happens only after both hooks are in place, so changes
            // during the load are not missed.
            await RefreshCertificatesAsync();
            await base.OnLoadedAsync();
        }

        public override void OnUnloaded()
        {
            this.SelectedCertificates.CollectionChanged -= this.OnSelectedCertificatesChanged;
            this.eventMessenger.Unsubscribe<DevicesChangedEventArgs>(this.HandleDeviceChanged);
            base.OnUnloaded();
        }

        private void OnSelectedCertificatesChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // All returns true for an empty sequence, so clearing the selection enables install,
            // while one incomplete certificate in the selection disables it.
            this.CanInstallCertificates = this.SelectedCertificates.All(certificate => !((CertificateViewModel)certificate).IsIncomplete);
        }

        private async Task ImportCertificatesAsync()
        {
            Log.Info("Importing certificates");
            var openFileDialogSettings = new OpenFileDialogSettings
            {
                Title = "Import Device Certificates",
                DefaultExt = ".pfx",
                Filter = $"{Resources.FileFilter_PKCS12CertificateFiles}|*.pfx;*.p12",
                RestoreDirectory = true,
                MultipleSelect = true,
                InitialDirectory = this.managementUserSettings.DefaultCertificateImportDirectory
            };

            var isDialogConfirmed = this.viewService.ShowOpenFileDialog(this, openFileDialogSettings);
            // The dialog result can be null as well as false, and both skip the import.
            if (isDialogConfirmed is true)
            {
                // Only the first chosen file decides the folder remembered for the next import,
                // since a multi-selection comes from one folder.
                this.managementUserSettings.DefaultCertificateImportDirectory =
                    PathUtilities.GetSafePath(openFileDialogSettings.FileNames.First());

                // Each file is read fully into memory before the password dialog opens.
                var passwordViewModel = this.pwdProvider(openFileDialogSettings.FileNames.Select(System.IO.File.ReadAllBytes).ToList());
                this.viewService.ShowDialog<CertificatePasswordDialog>(passwordViewModel);
                // The list is reloaded only when the dialog reports an import, so cancelling the
                // dialog leaves it unchanged.
                if (passwordViewModel.AreCertificatesImported)
                {
                    await RefreshCertificatesAsync();
                }
            }
        }

        private async Task InstallCertificatesAsync()
        {
            Log.Info("Installing certificates");
            await this.installCertificatesService.MatchAndInstallDeviceCertificatesAsync(this, this.SelectedCertificates.Cast<CertificateViewModel>());
        }

        private async Task DeleteCertificatesAsync()
        {
            // ToList takes a snapshot so the service sees a fixed list even if the selection
            // changes while its prompt is open.
            var deleted = await this.certificateService.DeleteCertificatesAsync(this, this.SelectedCertificates.Cast<CertificateViewModel>().ToList());
            // True means only that the user confirmed, so the list is reloaded after a failed
            // delete as well.
            if (deleted)
            {
                await RefreshCertificatesAsync();
            }
        }

        private async Task RefreshCertificatesAsync()
        {
            try
            {
                // Clearing waits until the server has answered, so a communication failure leaves
                // the previous list on screen instead of an empty one.
                var certificates = await this.certificateFacade.GetAllDeviceCertificatesAsync((ServerIdDto)this.serverSelectionService.SelectedServerId, CancellationToken.None);
                this.Certificates.Clear();
                foreach (var certificateDto in certificates)
                {
                    this.Certificates.Add(this.certificateViewModelProvider(certificateDto));
                }
            }
            catch (CommunicationException)
            {
                // Ignore, as these errors are handled elsewhere and thus not critical on this specific case
                Log.Debug("Failed to refresh certificates due to communication error");
            }
        }

        private void HandleDeviceChanged(DevicesChangedEventArgs e)
        {
            // Device messages may arrive off the UI thread, so the reload is queued on the UI
            // thread, where the bound collection may be changed, at background priority so it
            // yields to input and rendering.
            this.dispatcherService.DispatchOnUIThreadAsync(async () => await RefreshCertificatesAsync(), DispatcherPriority.Background).FailOnFaulted();
        }
    }
}
