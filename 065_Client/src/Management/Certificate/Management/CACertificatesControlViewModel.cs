/*
 * Backs the CA certificate view for the server chosen in IServerSelectionService. It lists that
 * server's CA certificates, imports new ones from .cer/.crt files, starts installation of one
 * selected certificate and deletes the selected ones. OnLoadedAsync attaches the selection and
 * device-change handlers and loads the list; OnUnloaded detaches the same handlers, so the two
 * calls belong together. Import, delete and device changes end in RefreshCertificatesAsync, which
 * rebuilds the Certificates collection from the server. Each rebuild creates new view models
 * through the injected factory.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Management.Certificate.Management.Install;
using Client.Management.Settings;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Client.Management.Certificate.Management
{
    public class CACertificatesControlViewModel : ViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IInstallCertificatesService installCertificatesService;
        private readonly ICertificateService certificateService;
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// Builds one CertificateViewModel per DTO; the CertificateViewModel constructor reads the
        /// device cache and the selected server at that moment.
        /// </summary>
        private readonly Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider;

        public CACertificatesControlViewModel(IViewService viewService,
            IManagementUserSettings managementUserSettings,
            IProgressService progressService,
            IDot1XCertificateFacade certificateFacade,
            IInstallCertificatesService installCertificatesService,
            ICertificateService certificateService,
            IEventMessenger eventMessenger,
            IDispatcherService dispatcherService,
            IServerSelectionService serverSelectionService,
            Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider)
        {
            this.viewService = viewService;
            this.managementUserSettings = managementUserSettings;
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.installCertificatesService = installCertificatesService;
            this.certificateService = certificateService;
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
            this.serverSelectionService = serverSelectionService;
            this.certificateViewModelProvider = certificateViewModelProvider;

            Certificates = new ObservableCollection<CertificateViewModel>();
            // Entries must be CertificateViewModel instances, because install and delete cast
            // every item with Cast<CertificateViewModel>.
            SelectedCertificates = new ObservableCollection<object>();

            ImportCertificatesCommand = new RelayCommandAsync(ImportCertificatesAsync);
            InstallCertificatesCommand = new RelayCommand(InstallCertificates);
            DeleteCertificatesCommand = new RelayCommandAsync(DeleteCertificatesAsync);
        }

        public ICommand ImportCertificatesCommand { get; }

        public ICommand InstallCertificatesCommand { get; }

        public ICommand DeleteCertificatesCommand { get; }

        public ObservableCollection<CertificateViewModel> Certificates { get; }

        public ObservableCollection<object> SelectedCertificates { get; }

        public bool CanInstallCertificates
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public override async Task OnLoadedAsync()
        {
            // The CollectionChanged handler is added here and removed in OnUnloaded; loading twice
            // without unloading would attach it twice and run it twice per change.
            SelectedCertificates.CollectionChanged += OnSelectedCertificatesChanged;
            eventMessenger.Subscribe<DevicesChangedEventArgs>(HandleDeviceChanged);

            await RefreshCertificatesAsync();
            await base.OnLoadedAsync();
        }

        public override void OnUnloaded()
        {
            SelectedCertificates.CollectionChanged -= OnSelectedCertificatesChanged;
            eventMessenger.Unsubscribe<DevicesChangedEventArgs>(HandleDeviceChanged);

            base.OnUnloaded();
        }

        private void OnSelectedCertificatesChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Installation handles a single certificate, so it is enabled only for exactly one
            // selected item. Zero or several selected items disable it, while delete is not gated
            // by this flag.
            CanInstallCertificates = SelectedCertificates.Count == 1;
        }
        
        private async Task ImportCertificatesAsync()
        {
            Log.Info("Importing certificates");

            var settings = new OpenFileDialogSettings
            {
                Title = "Import CA Certificates",
                DefaultExt = ".cer",
                Filter = Properties.Resources.FileFilter_CertificateFiles + "|*.cer;*.crt",
                RestoreDirectory = true,
                MultipleSelect = true,
                InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory
            };

            // ShowOpenFileDialog returns a nullable bool; false or null skips both the import and
            // the refresh.
            if (viewService.ShowOpenFileDialog(this, settings) == true)
            {
                // The remembered import location is derived from the first selected file only.
                managementUserSettings.DefaultCertificateImportDirectory = CA.Core.IO.PathUtilities.GetSafePath(settings.FileNames.First());

                await progressService.ShowProgressAsync(this, async (model, ct) =>
                {
                    model.Title = Properties.Resources.CertificateManagement_ImportCACertificatesTitle;
                    model.Message = Properties.Resources.CertificateManagement_ImportProgress;

                    // Every selected file is read fully into memory before the single server call,
                    // and the progress dialog's cancellation token is passed to the facade.
                    var fileContents = settings.FileNames.Select(x => File.ReadAllBytes(x)).ToList();
                    var result = await certificateFacade.ImportCACertificatesAsync((ServerIdDto)serverSelectionService.SelectedServerId, fileContents, ct);
                    // Only InvalidFileFormat is reported to the user, with the progress hidden
                    // before the message box opens. Every other result ends without a message.
                    switch (result)
                    {
                        case ImportResultDto.InvalidFileFormat:
                            model.Hide();

                            viewService.ShowMessageBox(this,
                                Properties.Resources.CertificateManagement_ImportFailed_InvalidFileFormat,
                                Properties.Resources.CertificateManagement_ImportCACertificatesTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                            break;
                    }
                });
                // Runs after the progress finishes, whatever the import result was.
                await RefreshCertificatesAsync();
            }
        }

        private void InstallCertificates()
        {
            Log.Info("Installing certificates");
            // Relies on CanInstallCertificates: First throws InvalidOperationException on an empty
            // selection, and with several items selected only the first would be used.
            installCertificatesService.InstallCACertificate(this, SelectedCertificates.Cast<CertificateViewModel>().First());
        }

        private async Task DeleteCertificatesAsync()
        {
            // The service reports whether anything was deleted, and the list is reloaded only in
            // that case.
            var deleted = await certificateService.DeleteCertificatesAsync(this, SelectedCertificates.Cast<CertificateViewModel>().ToList());
            if (deleted)
            {
                await RefreshCertificatesAsync();
            }
        }

        private async Task RefreshCertificatesAsync()
        {
            try
            {
                // The list is fetched before Clear so that a CommunicationException leaves the
                // current list in place instead of emptying it. This call cannot be cancelled.
                var caCertificates = await certificateFacade.GetAllCACertificatesAsync((ServerIdDto)serverSelectionService.SelectedServerId, CancellationToken.None);
                Certificates.Clear();
                foreach (var cert in caCertificates)
                {
                    Certificates.Add(certificateViewModelProvider(cert));
                }
            }
            catch (CommunicationException)
            {
                // Only communication failures are swallowed and logged at debug level; any other
                // exception propagates to the caller.
                Log.Debug("Failed to refresh certificates due to communication error");
            }
        }

        private void HandleDeviceChanged(DevicesChangedEventArgs e)
        {
            // A device change alters which devices each certificate lists, so the whole list is
            // rebuilt. The refresh is queued on the UI thread at Background priority because it
            // modifies the bound Certificates collection, and the dispatch is not awaited here.
            dispatcherService.DispatchOnUIThreadAsync(async () => await RefreshCertificatesAsync(), DispatcherPriority.Background)
                .FailOnFaulted();
        }
    }
}
