/*
 * Loads the certificate authorities installed on the chosen server, shows each stored chain as a
 * root-first tree whose leaf is the chain endpoint, and runs the store commands on the selected
 * endpoint. Nothing loads until ChangeServer supplies a non-empty server id. Every reload rebuilds
 * the tree, hooks each node's PropertyChanged so that radio selection flows back into
 * SelectedCertificate, and then restores the earlier selection by thumbprint. Commands that assign
 * roles read the current HTTPS or IEEE 802.1X settings, change one field, write them back, reload
 * and then raise StoreChanged. A one-permit semaphore stops two reloads from building the tree at
 * the same time.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls;
using Telvonex.UI.Mvvm;
using CA.Core.Certificates;
using Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.GlobalSettings.Store
{
    /// <summary>
    /// View model for the certificate store inside the Certificate management view.
    /// Shows installed certificates authorities and markers for which store certificate (or chain endpoint)
    /// the client uses for HTTPS signing, IEEE 802.1X signing and IEEE 802.1X verification.
    /// </summary>
    internal class CertificateStoreViewModel : ViewModelBase
    {
        private readonly ICertificateSettingsFacade certificateSettingsFacade;
        private readonly ICertificateViewHelper certificateViewHelper;
        private readonly IViewService viewService;
        private readonly IViewModelBase viewModelBase;
        private readonly Func<GenerateCaWizardState, IGenerateCaWizardDialogViewModel> wizardDialogViewModelProvider;
        /// <summary>
        /// One permit, so overlapping reloads, for example from a server switch while a command is
        /// still reloading, wait for each other instead of both replacing Certificates at once.
        /// </summary>
        private readonly SemaphoreSlim reloadLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The wizard provider builds a dialog view model from a prepared state object. The other
        /// dependencies are kept for the server calls, the file and import helpers, and message
        /// boxes and dialogs.
        /// </summary>
        public CertificateStoreViewModel(
            ICertificateSettingsFacade certificateSettingsFacade,
            ICertificateViewHelper certificateViewHelper,
            IViewService viewService,
            IViewModelBase viewModelBase,
            Func<GenerateCaWizardState, IGenerateCaWizardDialogViewModel> wizardDialogViewModelProvider)
        {
            this.certificateSettingsFacade = certificateSettingsFacade;
            this.certificateViewHelper = certificateViewHelper;
            this.viewService = viewService;
            this.viewModelBase = viewModelBase;
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;

            // Starts empty so that ReloadAsync does nothing until ChangeServer sets a real server.
            ServerId = ServerId.Empty;
            ImportCommand = new AsyncCommand(ImportCertificateAsync);
            GenerateCommand = new AsyncCommand(GenerateCertificateAsync);
            RemoveCommand = new AsyncCommand(RemoveCertificateAsync);
            // View works on any selected node, inner CA or endpoint. The store-changing commands
            // below quietly do nothing unless an endpoint is selected.
            ViewCommand = new RelayCommand(() => ViewCertificate(SelectedCertificate));
            // The parameter is the tree node passed from the view. A parameter of any other type
            // becomes null, and SelectCertificate then ignores it.
            SelectCommand = new RelayCommand(commandParameter => SelectCertificate(commandParameter as CertificateStoreItemViewModel));
            // Save and Backup share one method and differ only in whether the private key is
            // written to the file.
            SaveCommand = new AsyncCommand(async () => await SaveCertificateAsync(false));
            BackupCommand = new AsyncCommand(async () => await SaveCertificateAsync(true));
            SetHttpsSigningCommand = new AsyncCommand(SetHttpsSigningAsync);
            SetDot1XSigningCommand = new AsyncCommand(SetDot1XSigningAsync);
            ToggleDot1XVerifyCommand = new AsyncCommand(ToggleDot1XVerificationAsync);
        }

        /// <summary>
        /// Raised after any operation that changes the certificate store, so that the dependent
        /// tabs (HTTPS, IEEE 802.1X) can refresh.
        /// </summary>
        public event Action StoreChanged;

        public string Title => Resources.CertificateManagement_CertificateStoreView_Title;

        public ICommand ImportCommand { get; }
        public ICommand GenerateCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand ViewCommand { get; }
        public ICommand SelectCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand BackupCommand { get; }
        public ICommand SetHttpsSigningCommand { get; }
        public ICommand SetDot1XSigningCommand { get; }
        public ICommand ToggleDot1XVerifyCommand { get; }

        public bool IsLoading
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// One tree entry per installed CA (trusted root) in the store.
        /// </summary>
        public List<CertificateStoreItemViewModel> Certificates
        {
            get => Get<List<CertificateStoreItemViewModel>>();
            private set => Set(value);
        }

        public CertificateStoreItemViewModel SelectedCertificate
        {
            get => Get<CertificateStoreItemViewModel>();
            // Each selection change also refreshes the properties that depend on the selection,
            // through RaiseCommandsCanExecuteChanged.
            set
            {
                Set(value);
                RaiseCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Inner CA nodes have no thumbprint and carry no roles, so the commands need an endpoint
        /// to be selected.
        /// </summary>
        public bool HasSelectedEndpoint => SelectedCertificate != null && SelectedCertificate.IsChainEndpoint;

        /// <summary>
        /// True when an endpoint is used for IEEE 802.1X signing but no endpoint
        /// carries the IEEE 802.1X verification marker.
        /// </summary>
        public bool ShowDot1XVerifyWarning
        {
            get
            {
                // Certificates stays null until the first successful reload.
                if (Certificates == null)
                {
                    return false;
                }

                // Only endpoints carry role flags, so inner CA nodes are left out. Example: one
                // endpoint marked for 802.1X signing and no endpoint marked for verification gives
                // true. If no endpoint is marked for signing, the result is false whatever the
                // verification marks are.
                var endpoints = Flatten(Certificates).Where(item => item.IsChainEndpoint).ToList();
                if (endpoints.Any(item => item.IsDot1XDefaultSigning) == false)
                {
                    return false;
                }

                return endpoints.Any(item => item.IsDot1XVerify) == false;
            }
        }

        /// <summary>
        /// Making a certificate the default signer needs the private key of the selected endpoint
        /// as well as the endpoint itself.
        /// </summary>
        public bool CanSetDefaultSigning => HasSelectedEndpoint && SelectedCertificate.HasPrivateKey;

        public string ToggleDot1XVerificationText
        {
            get
            {
                // With no selection the button offers to add, because there is nothing to remove.
                if (SelectedCertificate == null || SelectedCertificate.IsDot1XVerify == false)
                {
                    return Resources.CertificateManagement_CertificateStoreView_AddDot1XVerification;
                }

                return Resources.CertificateManagement_CertificateStoreView_RemoveDot1XVerification;
            }
        }

        /// <summary>
        /// Private, so the server can change only through ChangeServer, which also triggers the
        /// reload.
        /// </summary>
        private ServerId ServerId { get; set; }

        public object[] GetFilterableObjects()
        {
            // Only the title can be searched, so a filter matches this view by its heading and not
            // by certificate names.
            return new object[] { Title };
        }

        public void ChangeServer(ServerId id)
        {
            // Choosing the server that is already loaded does not fetch the store again.
            if (id == ServerId)
            {
                return;
            }

            ServerId = id;
            Reload();
        }

        public void Reload()
        {
            // Starts the reload without awaiting it, so this returns before Certificates has been
            // rebuilt.
            ReloadAsync().FailOnFaulted();
        }

        private async Task ReloadAsync()
        {
            if (ServerId == ServerId.Empty)
            {
                return;
            }

            // The wait comes before the try block, so the finally block releases only a permit
            // that was actually taken.
            await reloadLock.WaitAsync();
            var hasRecoveredCertificates = false;
            try
            {
                IsLoading = true;
                // Taken before the tree is replaced, so the same endpoint can be selected again
                // once the new nodes exist.
                var previousThumbprint = SelectedCertificate?.Thumbprint;
                var installed = await certificateSettingsFacade.GetInstalledCertificateAuthoritiesAsync(ServerId);

                // All is true on an empty list as well. So this flag is true when nothing is
                // installed, or when every installed CA is marked only for 802.1X verification.
                var notSupportedForWir3 = installed.All(ca => ca.IsDot1XVerification);

                if (installed.Count == 0 || notSupportedForWir3)
                {
                    // Recovery is tried only in those two cases. When it succeeds the store is
                    // read a second time so that the recovered CAs appear.
                    if (await AttemptImportMigratedCertificatesAsync())
                    {
                        hasRecoveredCertificates = true;
                        installed = await certificateSettingsFacade.GetInstalledCertificateAuthoritiesAsync(ServerId);
                    }
                }

                var items = BuildItems(installed);
                // Handlers must be attached before a node's IsSelected is set below, because that
                // handler is what sets SelectedCertificate.
                SubscribeToItems(items);
                Certificates = items;
                // The warning is a computed property, so the view learns of the new tree only
                // through this explicit notification.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShowDot1XVerifyWarning)));

                var endpoints = Flatten(items).Where(item => item.IsChainEndpoint).ToList();
                // Example: with the endpoints A, B and C and a previous selection of B, B is
                // selected again. If B is gone, A is selected. If there are no endpoints, the
                // selection is cleared.
                var selected = endpoints.FirstOrDefault(item => item.Thumbprint == previousThumbprint)
                               ?? endpoints.FirstOrDefault();
                if (selected != null)
                {
                    // Goes through OnItemPropertyChanged, which stores the node in
                    // SelectedCertificate and refreshes the dependent properties.
                    selected.IsSelected = true;
                }
                else
                {
                    SelectedCertificate = null;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBox(viewModelBase, Resources.CertificateManagement_CertificateView_FailedToFetchConfiguration, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                IsLoading = false;
                reloadLock.Release();
            }

            if (hasRecoveredCertificates)
            {
                // Raised only after the lock has been released, so a listener that reloads this
                // view does not wait on the permit that the current call still holds.
                NotifyStoreChanged();
            }
        }

        /// <summary>
        /// Builds the tree: every CA chain is installed as one unit and becomes
        /// the tree of one trusted root entry.
        /// </summary>
        private static List<CertificateStoreItemViewModel> BuildItems(IEnumerable<InstalledCertificateAuthorityDto> installed)
        {
            var rootEntries = new List<CertificateStoreItemViewModel>();
            foreach (var item in installed)
            {
                // The order decides the tree shape: the position in the list becomes the node
                // depth, and the last certificate becomes the endpoint.
                var chain = OrderChainRootFirst(item.Chain);

                CertificateStoreItemViewModel root = null;
                CertificateStoreItemViewModel parent = null;
                for (var index = 0; index < chain.Count; index++)
                {
                    // Example: for the chain root, intermediate, leaf, the root gets depth 0, the
                    // intermediate depth 1 as the root's child, and the leaf depth 2 as the
                    // endpoint. A single-certificate chain makes the root itself the endpoint.
                    var isEndpoint = index == chain.Count - 1;
                    // Only the endpoint gets the installed entry's thumbprint. Inner nodes get
                    // null, which is why store operations check IsChainEndpoint.
                    var node = new CertificateStoreItemViewModel(chain[index], index, isEndpoint, isEndpoint ? item.Thumbprint : null);
                    if (isEndpoint)
                    {
                        node.IsHttpsDefaultSigning = item.IsHttpsDefaultSigning;
                        node.IsDot1XDefaultSigning = item.IsDot1XDefaultSigning;
                        node.IsDot1XVerify = item.IsDot1XVerification;
                    }

                    // Each node becomes the only child of the node before it, so every chain forms
                    // a single path and not a branching tree.
                    if (parent == null)
                    {
                        root = node;
                    }
                    else
                    {
                        parent.Children.Add(node);
                    }

                    parent = node;
                }

                // An empty chain creates no nodes, so that installed entry is left out of the
                // list.
                if (root != null)
                {
                    rootEntries.Add(root);
                }
            }

            return rootEntries;
        }

        private static IEnumerable<CertificateStoreItemViewModel> Flatten(IEnumerable<CertificateStoreItemViewModel> items)
        {
            // Walks depth-first in pre-order and lazily: each parent comes before its descendants,
            // and the tree is read again on every enumeration.
            foreach (var item in items)
            {
                yield return item;
                foreach (var child in Flatten(item.Children))
                {
                    yield return child;
                }
            }
        }

        private void SubscribeToItems(IEnumerable<CertificateStoreItemViewModel> items)
        {
            foreach (var item in Flatten(items))
            {
                // Removing the handler before adding it means a node that goes through here twice
                // still calls the handler only once per change.
                item.PropertyChanged -= OnItemPropertyChanged;
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }

        /// <summary>
        /// Tree selection (radio buttons per level) updates <see cref="SelectedCertificate"/>.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CertificateStoreItemViewModel.IsSelected))
            {
                return;
            }

            // Only a node becoming selected matters. Deselection is ignored, because the radio
            // group selects another node in its place, and SelectedCertificate keeps its value
            // until then.
            if (sender is CertificateStoreItemViewModel item && item.IsSelected)
            {
                SelectedCertificate = item;
            }
        }

        /// <summary>
        /// Orders a stored trust chain so the root comes first, based on the subject and issuer names.
        /// </summary>
        private static List<X509Certificate2> OrderChainRootFirst(byte[] chainBytes)
        {
            var collection = new X509Certificate2Collection();
            // The stored bytes can hold several certificates, and all of them become members of
            // the collection.
            collection.Import(chainBytes);

            var certificates = collection.Cast<X509Certificate2>().ToList();
            // Zero or one certificate needs no ordering, and an empty result makes BuildItems skip
            // the entry.
            if (certificates.Count <= 1)
            {
                return certificates;
            }

            // The root is the one that is not issued by any other certificate of the chain.
            var root = certificates.FirstOrDefault(certificate =>
                           certificates.Any(other => (other != certificate) && (other.Subject == certificate.Issuer)) == false)
                       ?? certificates[0];

            var ordered = new List<X509Certificate2> { root };
            var remaining = new List<X509Certificate2>(certificates);
            remaining.Remove(root);

            var current = root;
            // Follows the chain downward by picking the certificate whose issuer is the current
            // subject. Example: the input leaf, root, intermediate yields root, then intermediate,
            // then leaf.
            while (true)
            {
                var issuer = remaining.FirstOrDefault(certificate => certificate.Issuer == current.Subject);
                if (issuer == null)
                {
                    break;
                }

                ordered.Add(issuer);
                remaining.Remove(issuer);
                current = issuer;
            }

            // Certificates that the walk did not reach are placed at the end. BuildItems treats
            // whatever ends up last as the endpoint.
            ordered.AddRange(remaining);
            return ordered;
        }

        private async Task ImportCertificateAsync()
        {
            var imported = await certificateViewHelper.ImportCertificateToStoreAsync(ServerId);
            // A null result means nothing was imported, so there is no reload and no StoreChanged.
            if (imported != null)
            {
                await ReloadAsync();
                NotifyStoreChanged();
            }
        }

        /// <summary>
        /// Generates a new self-signed certificate authority from the existing generate CA wizard.
        /// </summary>
        private async Task GenerateCertificateAsync()
        {
            // Both curves are tested on this machine so that the wizard can offer only the ECC
            // options that can actually create a key.
            var isEcc256Available = CheckIfEccIsAvailable(System.Security.Cryptography.ECCurve.NamedCurves.nistP256);
            var isEcc384Available = CheckIfEccIsAvailable(System.Security.Cryptography.ECCurve.NamedCurves.nistP384);
            var mainTitle = Resources.CertificateManagement_GenerateCaMainTitle;
            var wizardState = new GenerateCaWizardState(isEcc256Available, isEcc384Available, mainTitle);
            var wizardDialogViewModel = wizardDialogViewModelProvider.Invoke(wizardState);

            // ShowDialog returns a nullable bool, so both false and null count as cancelled.
            if (viewService.ShowDialog<GenerateCaWizardDialog>(this, wizardDialogViewModel) != true)
            {
                return;
            }

            // StateToDto reads the same wizardState instance that was given to the provider. The
            // choices made in the wizard arrive through that shared object.
            var stored = await certificateViewHelper.GenerateCertificateToStoreAsync(ServerId, StateToDto(wizardState));
            if (stored != null)
            {
                await ReloadAsync();
                NotifyStoreChanged();
            }
        }

        private async Task RemoveCertificateAsync()
        {
            var selected = SelectedCertificate;
            if (selected == null || selected.IsChainEndpoint == false)
            {
                return;
            }

            // Cancel is the default button, so pressing Enter does not remove the certificate.
            if (viewService.ShowMessageBox(viewModelBase, Resources.CertificateManagement_CertificateStoreView_RemoveConfirmation,
                    Title, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return;
            }

            try
            {
                IsLoading = true;
                await certificateSettingsFacade.RemoveCertificateFromStoreAsync(ServerId, selected.Thumbprint);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBox(viewModelBase, Resources.CertificateManagement_CertificateView_FailedToApplyConfiguration, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                IsLoading = false;
            }

            // Runs after the catch as well, so the tree is re-read and StoreChanged is raised even
            // when removing the certificate failed.
            await ReloadAsync();
            NotifyStoreChanged();
        }

        /// <summary>
        /// Assigns the chain of the selected endpoint to HTTPS signing.
        /// </summary>
        private async Task SetHttpsSigningAsync()
        {
            var item = SelectedCertificate;
            if (item == null || item.IsChainEndpoint == false)
            {
                return;
            }

            // The settings are read first so that every other HTTPS field is written back
            // unchanged and only the signing thumbprint is replaced. There is no catch here, so a
            // failed call ends the method before the reload.
            var current = await certificateSettingsFacade.GetHttpsSettingsAsync(ServerId);
            var updated = new HttpsSettingsDto(current.IgnoreCertificateValidation, current.CommonNameSyntax, current.ValidDays, item.Thumbprint);
            await certificateSettingsFacade.SetHttpsSettingsAsync(ServerId, updated);

            await ReloadAsync();
            NotifyStoreChanged();
        }

        /// <summary>
        /// Assigns the chain of the selected endpoint to IEEE 802.1X signing.
        /// </summary>
        private async Task SetDot1XSigningAsync()
        {
            var item = SelectedCertificate;
            if (item == null || item.IsChainEndpoint == false)
            {
                return;
            }

            var current = await certificateSettingsFacade.GetDot1XSettingsAsync(ServerId);
            var updated = new Dot1XSettingsDto(
                current.EapolVersion,
                current.EapIdentityType,
                current.CustomEapIdentity,
                current.CommonNameSyntax,
                current.ValidDays,
                item.Thumbprint,
                current.VerificationThumbprint ?? new List<string>());
            await certificateSettingsFacade.SetDot1XSettingsAsync(ServerId, updated);

            await ReloadAsync();
            NotifyStoreChanged();
        }

        /// <summary>
        /// Toggles whether the selected endpoint is used for IEEE 802.1X verification.
        /// </summary>
        private async Task ToggleDot1XVerificationAsync()
        {
            var item = SelectedCertificate;
            if (item == null || item.IsChainEndpoint == false)
            {
                return;
            }

            var current = await certificateSettingsFacade.GetDot1XSettingsAsync(ServerId);
            // The list is copied so that the DTO just read is not changed while the new list is
            // built.
            var verificationThumbprints = current.VerificationThumbprint != null
                ? new List<string>(current.VerificationThumbprint)
                : new List<string>();

            if (verificationThumbprints.Contains(item.Thumbprint))
            {
                // RemoveAll drops every duplicate. Example: with A, B, A stored, toggling A leaves
                // only B, and toggling a thumbprint C that is not stored appends it.
                verificationThumbprints.RemoveAll(thumbprint => thumbprint == item.Thumbprint);
            }
            else
            {
                verificationThumbprints.Add(item.Thumbprint);
            }

            var updated = new Dot1XSettingsDto(
                current.EapolVersion,
                current.EapIdentityType,
                current.CustomEapIdentity,
                current.CommonNameSyntax,
                current.ValidDays,
                current.DefaultSigningThumbprint,
                verificationThumbprints);
            await certificateSettingsFacade.SetDot1XSettingsAsync(ServerId, updated);

            await ReloadAsync();
            NotifyStoreChanged();
        }

        private async Task SaveCertificateAsync(bool withPrivateKey)
        {
            var selected = SelectedCertificate;
            if (selected == null || selected.IsChainEndpoint == false)
            {
                return;
            }

            // The thumbprint selects the store entry on the server, and withPrivateKey chooses
            // between a plain export and a backup.
            await certificateViewHelper.SaveStoreCertificateToFileAsync(selected.Thumbprint, withPrivateKey, ServerId);
        }

        private static void SelectCertificate(CertificateStoreItemViewModel certificate)
        {
            if (certificate != null)
            {
                // Setting the flag on the node sets SelectedCertificate through the item handler,
                // the same way a click on the radio button does.
                certificate.IsSelected = true;
            }
        }

        private void ViewCertificate(CertificateStoreItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            // The certificate dialog needs a native owner window. Without a main window nothing is
            // shown.
            var owner = System.Windows.Application.Current.MainWindow;
            if (owner == null)
            {
                return;
            }

            var handle = new WindowInteropHelper(owner).Handle;
            X509Certificate2UI.DisplayCertificate(item.Certificate, handle);
        }

        private void NotifyStoreChanged()
        {
            StoreChanged?.Invoke();
        }

        private void RaiseCommandsCanExecuteChanged()
        {
            // These three properties are derived from SelectedCertificate and have no setters, so
            // each one is raised by hand.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasSelectedEndpoint)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CanSetDefaultSigning)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ToggleDot1XVerificationText)));
        }

        /// <summary>
        /// Runs the migration of certificates written by an older client version, if any exist.
        /// </summary>
        private async Task<bool> AttemptImportMigratedCertificatesAsync()
        {
            // A non-null result from the helper counts as a recovered CA and makes ReloadAsync
            // read the store again.
            var migrated = await certificateViewHelper.TryRecoverMigratedCertificateAuthorityAsync(ServerId);
            return migrated != null;
        }

        private static bool CheckIfEccIsAvailable(System.Security.Cryptography.ECCurve curve)
        {
            try
            {
                // Creating a key on the curve and disposing it at once is the probe. Either
                // exception type means the curve cannot be used here.
                var ecdsa = System.Security.Cryptography.ECDsa.Create(curve);
                ecdsa.Dispose();
                return true;
            }
            catch (PlatformNotSupportedException)
            {
                return false;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the filled <see cref="GenerateCaWizardState"/> to the create-certificate DTO.
        /// </summary>
        private static CreateSelfSignedCaDto StateToDto(GenerateCaWizardState wizardState)
        {
            // NIST P-384 is the starting value and stays in place for any wizard choice that no
            // case below matches.
            var encryption = EncryptionMethodDto.Nist384;
            switch (wizardState.SelectedEncryptionMethod)
            {
                case GenerateCaEncryptionMethod.ChooseNist384:
                    encryption = EncryptionMethodDto.Nist384;
                    break;
                case GenerateCaEncryptionMethod.ChooseNist256:
                    encryption = EncryptionMethodDto.Nist256;
                    break;
                case GenerateCaEncryptionMethod.ChooseRsa4096:
                    encryption = EncryptionMethodDto.Rsa4096;
                    break;
                case GenerateCaEncryptionMethod.ChooseRsa2048:
                    encryption = EncryptionMethodDto.Rsa2048;
                    break;
            }

            // The arguments are passed in a fixed order, so keep that order if fields are added.
            return new CreateSelfSignedCaDto(
                wizardState.CommonName,
                wizardState.Organization,
                wizardState.Unit,
                wizardState.Country,
                wizardState.City,
                wizardState.State,
                wizardState.OnlineCertificationStatusProtocol,
                wizardState.CertificateRevocationList,
                encryption);
        }
    }

    /// <summary>
    /// One node of the installed certificate authority hierarchy.
    /// Leaf nodes are chain endpoints and carry the default signing and
    /// verification markers. Inner nodes are informational CAs of the chain.
    /// </summary>
    public class CertificateStoreItemViewModel : ViewModelBase
    {
        public CertificateStoreItemViewModel(X509Certificate2 certificate, int depth, bool isChainEndpoint, string thumbprint)
        {
            Certificate = certificate;
            DisplayName = CertificateStrings.GetSubjectDisplayName(certificate);
            Depth = depth;
            IsChainEndpoint = isChainEndpoint;
            Thumbprint = thumbprint;
            Children = new List<CertificateStoreItemViewModel>();
            // New nodes start expanded, so the whole chain down to its endpoint is visible as soon
            // as the tree loads.
            IsExpanded = true;
        }

        public List<CertificateStoreItemViewModel> Children { get; }

        /// <summary>
        /// Tree selection state; bound to the radio button next to every certificate.
        /// </summary>
        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsExpanded
        {
            get => Get<bool>();
            set => Set(value);
        }

        public X509Certificate2 Certificate { get; }

        /// <summary>
        /// The common name (or subject) of the certificate.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// The position in the root-first chain: 0 for the root, and the highest value for the
        /// endpoint.
        /// </summary>
        public int Depth { get; }

        public bool IsChainEndpoint { get; }

        /// <summary>
        /// Null for informational CAs; endpoint thumbprint for chain endpoints.
        /// </summary>
        public string Thumbprint { get; }

        /// <summary>
        /// A certificate without a private key can still be viewed and saved, but
        /// CanSetDefaultSigning keeps it from becoming a default signer.
        /// </summary>
        public bool HasPrivateKey => Certificate.HasPrivateKey;

        public DateTime NotAfter => Certificate.NotAfter;

        /// <summary>
        /// Compared with the local time at each read. Example: a certificate that ends in eight
        /// months, or one that has already expired, returns true, and one that ends in two years
        /// returns false.
        /// </summary>
        public bool IsAboutToExpire => NotAfter <= DateTime.Now.AddYears(1);

        /// <summary>
        /// The three role flags are plain properties without change notification. BuildItems sets
        /// them before the node reaches the view, and later changes arrive only as a rebuilt tree.
        /// </summary>
        public bool IsHttpsDefaultSigning { get; set; }

        public bool IsDot1XDefaultSigning { get; set; }

        public bool IsDot1XVerify { get; set; }

        public string RoleBadges
        {
            get
            {
                var badges = new List<string>();
                if (IsHttpsDefaultSigning)
                {
                    badges.Add(Resources.CertificateManagement_CertificateStoreView_RoleBadge_HttpsSigning);
                }

                if (IsDot1XDefaultSigning)
                {
                    badges.Add(Resources.CertificateManagement_CertificateStoreView_RoleBadge_Dot1XSigning);
                }

                if (IsDot1XVerify)
                {
                    badges.Add(Resources.CertificateManagement_CertificateStoreView_RoleBadge_Dot1XVerify);
                }

                // With no roles the badge text is empty, so a node without roles shows no list.
                if (badges.Count == 0)
                {
                    return string.Empty;
                }

                // Example: HTTPS and 802.1X signing set gives their two badge texts joined by the
                // separator and then placed into the list format, in the fixed order HTTPS,
                // signing, verify.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resources.CertificateManagement_CertificateStoreView_RoleBadge_ListFormat,
                    string.Join(Resources.CertificateManagement_CertificateStoreView_RoleBadge_ListSeparator, badges));
            }
        }
    }
}
