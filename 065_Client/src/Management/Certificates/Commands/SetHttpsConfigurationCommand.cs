/*
 * Lets the user issue new HTTPS configuration to devices whose certificates are untrusted. Execute
 * starts ExecuteAsync, which gathers idle devices with trust errors from the device cache and
 * picks a connected server that owns one of them. It then obtains the certificate authority
 * passphrase, shows the configuration dialog and starts a server job for either the selected
 * device or every listed device. The dialog receives two callbacks that fetch active HTTPS
 * certificates through the certificate facade: one shows details for a single device and the other
 * lists certificates for all affected devices.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Common.UI.Dialogs.Private;
using Client.Management.Certificates.Inventory;
using Client.Management.Certificates.Private;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using System.Runtime.CompilerServices;
using Client.Management;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Certificates.Commands;

public class SetHttpsConfigurationCommand : ICommand
{
    /// <summary>
    /// Parent view model, passed as the owner of every dialog, progress window and passphrase
    /// prompt this command opens.
    /// </summary>
    private readonly IViewModelBase owner;

    private readonly IDeviceCache deviceCache;

    private readonly IProgressService progressService;

    private readonly IServerInformationService serverInformationService;

    private readonly ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper;

    private readonly IMissingPassphraseService missingPassphraseService;

    /// <summary>
    /// Builds the configuration dialog's view model from the API mode, the multi-device flag, the
    /// owner and the two view callbacks.
    /// </summary>
    private readonly Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel> setHttpsConfigurationDialogViewModelProvider;

    /// <summary>
    /// Factory taking a title and a flag; ViewCertificatesAsync calls it with false.
    /// </summary>
    private readonly Func<string, bool, ViewCertificatesViewModel> viewCertificatesProvider;

    private readonly IHttpsWhitelistFacade httpsWhitelistFacade;

    private readonly ICertificateFacade certificateFacade;

    private readonly Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateProvider;

    private readonly Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider;

    private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> certificateDetailsProvider;

    /// <summary>
    /// Forwards to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on its own input
    /// events; this command never raises the event itself.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
        add
        {
            CommandManager.RequerySuggested += value;
        }
        remove
        {
            CommandManager.RequerySuggested -= value;
        }
    }

    protected IViewService ViewService { get; }

    /// <summary>
    /// Resolves every dependency from ServiceLocator and delegates to the explicit constructor,
    /// which only stores them.
    /// </summary>
    public SetHttpsConfigurationCommand(IViewModelBase owner)
        : this(owner, ServiceLocator.Get<IViewService>(), ServiceLocator.Get<IDeviceCache>(), ServiceLocator.Get<IProgressService>(), ServiceLocator.Get<IServerInformationService>(), ServiceLocator.Get<ICertificateAuthorityPassphraseHelper>(), ServiceLocator.Get<IMissingPassphraseService>(), ServiceLocator.Get<Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel>>(), ServiceLocator.Get<Func<string, bool, ViewCertificatesViewModel>>(), ServiceLocator.Get<IHttpsWhitelistFacade>(), ServiceLocator.Get<ICertificateFacade>(), ServiceLocator.Get<Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel>>(), ServiceLocator.Get<Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel>>(), ServiceLocator.Get<Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel>>())
    {
    }

    public SetHttpsConfigurationCommand(IViewModelBase owner, IViewService viewService, IDeviceCache deviceCache, IProgressService progressService, IServerInformationService serverInformationService, ICertificateAuthorityPassphraseHelper certificateAuthorityPassphraseHelper, IMissingPassphraseService missingPassphraseService, Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel> setHttpsConfigurationDialogViewModelProvider, Func<string, bool, ViewCertificatesViewModel> viewCertificatesProvider, IHttpsWhitelistFacade httpsWhitelistFacade, ICertificateFacade certificateFacade, Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateProvider, Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider, Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> certificateDetailsProvider)
    {
        this.owner = owner;
        ViewService = viewService;
        this.deviceCache = deviceCache;
        this.progressService = progressService;
        this.serverInformationService = serverInformationService;
        this.certificateAuthorityPassphraseHelper = certificateAuthorityPassphraseHelper;
        this.missingPassphraseService = missingPassphraseService;
        this.setHttpsConfigurationDialogViewModelProvider = setHttpsConfigurationDialogViewModelProvider;
        this.viewCertificatesProvider = viewCertificatesProvider;
        this.httpsWhitelistFacade = httpsWhitelistFacade;
        this.certificateFacade = certificateFacade;
        this.certificateProvider = certificateProvider;
        this.certificateDeviceProvider = certificateDeviceProvider;
        this.certificateDetailsProvider = certificateDetailsProvider;
    }

    /// <summary>
    /// The parameter must be a DeviceViewModel: another type throws InvalidCastException, and null
    /// throws when HasTrustErrors is read.
    /// </summary>
    public bool CanExecute(object parameter)
    {
        DeviceViewModel deviceViewModel = (DeviceViewModel)parameter;
        return deviceViewModel.HasTrustErrors;
    }

    public void Execute(object parameter)
    {
        // ICommand.Execute returns void, so the async work is started and its task handed to
        // CrashOnFaulted instead of being awaited.
        ExecuteAsync(parameter).CrashOnFaulted();
    }

    private async Task ExecuteAsync(object parameter)
    {
        Log.Info("ControlEvent - Issue new HTTPS certificates to untrusted devices.");
        // Only devices that have trust errors and are idle for maintenance qualify. The command
        // parameter is used separately below as the selected device.
        List<DeviceViewModel> devicesWithCertificateError = deviceCache.Devices.Where((DeviceViewModel device) => device.HasTrustErrors && device.MaintenanceStatus == MaintenanceStatus.Idle).ToList();
        // With no qualifying device, the command returns before any prompt or dialog appears.
        if (!devicesWithCertificateError.Any())
        {
            return;
        }
        DeviceViewModel selectedDevice = (DeviceViewModel)parameter;
        // The distinct owning servers; for example, devices on servers A, A and B give {A, B},
        // which is later passed to the missing-passphrase handling.
        ReadOnlyCollection<ServerId> deviceServerIds = (from d in devicesWithCertificateError
                                                        select d.ServerId).Distinct().AsReadOnly();
        // The passphrase is requested for the first connected server that owns one of these
        // devices. First throws if none is connected.
        ServerId serverId = serverInformationService.GetAllConnectionStates().First((KeyValuePair<ServerId, ServerConnectionState> state) => state.Value == ServerConnectionState.Connected && deviceServerIds.Contains(state.Key)).Key;
        // Local functions capture the selected device and the device list so the dialog can open
        // certificate views without knowing about this command.
        async Task doViewCertificate()
        {
            await ViewCertificateAsync(selectedDevice);
        }
        async Task doViewCertificates()
        {
            await ViewCertificatesAsync(devicesWithCertificateError);
        }
        // The flag is true only when more than one device qualifies; for example, a count of 2
        // gives true and 1 gives false.
        ISetHttpsConfigurationDialogViewModel viewModel = setHttpsConfigurationDialogViewModelProvider(new SetHttpsConfigurationParameters(selectedDevice.ApiMode.ToApiMode(), devicesWithCertificateError.Count > 1, owner, doViewCertificate, doViewCertificates));
        TryGetPassphraseResult passPhraseResult = await certificateAuthorityPassphraseHelper.TryGetPassphraseIfNeededAsync(serverId, new PasswordDialogViewModel(), owner);
        switch (passPhraseResult.ResultType)
        {
            // Any result type not handled below fails through Asserter.
            default:
                throw Asserter.FailException($"Unknown passphrase result code {passPhraseResult.ResultType}");
            case TryGetPassphraseResultType.UserAddedPassphrase:
                // A newly entered passphrase is handed to the missing-passphrase service for all
                // affected servers. The dialog is shown only if that call returns true; otherwise
                // the command ends.
                if (await missingPassphraseService.HandleMissingPassphraseAsync(owner, deviceServerIds, passPhraseResult.Passphrase))
                {
                    // Jumps into the shared branch so the dialog flow runs exactly as for an
                    // existing passphrase.
                    goto case TryGetPassphraseResultType.AlreadyExists;
                }
                break;
            case TryGetPassphraseResultType.AlreadyExists:
            case TryGetPassphraseResultType.CertificateAuthorityMissing:
            case TryGetPassphraseResultType.UserAddedEmptyPassphrase:
                // ShowDialog returns a nullable bool; only an explicit true continues, and false
                // or null ends the command.
                if (ViewService.ShowDialog<SetHttpsConfigurationDialog>(owner, viewModel) == true)
                {
                    // Chosen in the dialog: either all qualifying devices or only the device the
                    // command was invoked for.
                    if (viewModel.AllowOnAllDevices)
                    {
                        // Each device becomes an IdDto of its server Guid and device id.
                        IEnumerable<IdDto> requestedDevices = devicesWithCertificateError.Convert((DeviceViewModel device) => new IdDto((Guid)device.ServerId, device.DeviceId.Id));
                        await SetHttpsConfigurationAsync(requestedDevices, viewModel.HttpsOptions);
                    }
                    else
                    {
                        IdDto requestedDevice = new IdDto((Guid)selectedDevice.ServerId, selectedDevice.DeviceId.Id);
                        // The single-device path still passes a collection, a one-element array,
                        // to the same method.
                        await SetHttpsConfigurationAsync(new IdDto[1] { requestedDevice }, viewModel.HttpsOptions);
                    }
                }
                break;
            case TryGetPassphraseResultType.CertificateAuthorityExpired:
                // An expired certificate authority ends the command with an error message box and
                // no configuration dialog.
                ViewService.ShowMessageBoxWithTelemetry(viewModel, Resources.SetHttpsConfigurationCommand_FailedCaExpired, Resources.SetHttpsConfigurationDialog_Title, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.SetHttpsConfigurationFailedCaExpired);
                break;
            // Cancelling the passphrase prompt ends the command silently.
            case TryGetPassphraseResultType.Canceled:
                break;
        }
    }

    /// <summary>
    /// Fetches the active HTTPS certificate of every affected device in one batch under a progress
    /// window, then shows them together.
    /// </summary>
    private async Task ViewCertificatesAsync(IReadOnlyList<DeviceViewModel> devicesWithCertificateError)
    {
        ViewCertificatesViewModel viewCertificatesViewModel = viewCertificatesProvider(Resources.CertificateManagement_ViewUntrustedCertificatesTitle, arg2: false);
        List<CertificateDeviceViewModel> certificateDevices = new List<CertificateDeviceViewModel>();
        List<CertificateManagementRequestDto> requests = new List<CertificateManagementRequestDto>();
        // One request per device, built from its id and its connection.
        foreach (DeviceViewModel item in devicesWithCertificateError)
        {
            requests.Add(new CertificateManagementRequestDto(item.DeviceId, item.Device.DeviceConnection));
        }
        await progressService.ShowProgressWithTelemetryAsync(owner, async delegate (IProgressViewModel model, CancellationToken ct)
        {
            model.Title = Resources.SetHttpsConfigurationDialogViewProgress_Title;
            model.Message = Resources.SetHttpsConfigurationDialogViewProgress_Message;
            // Any exception from the work below is reported with this message.
            model.AddErrorMessage<Exception>(Resources.SetHttpsConfigurationDialogViewProgress_Failed);
            
            var results = await certificateFacade.GetActiveHttpsCertificateOnDevicesManagementAsync(requests, ct);
            foreach (var result in results)
            {
                // Results are matched back to devices by DeviceId. Unmatched results are logged
                // and skipped, so the list can hold fewer entries than there were requests.
                DeviceViewModel deviceViewModel = devicesWithCertificateError.FirstOrDefault((DeviceViewModel d) => d.DeviceId == result.DeviceId);
                if (deviceViewModel != null)
                {
                    var parameters =
                        new CertificateDeviceParameters(deviceViewModel.Name.ToString(), deviceViewModel.MacAddress, deviceViewModel.Device.DeviceConnection);
                    // Each device's certificate view model is built from a one-element list
                    // holding that device's certificate.
                    CertificateViewModel certificateViewModel = certificateProvider(new List<DeviceCertificateDto>() { result.DeviceCertificateDto });
                    CertificateDeviceViewModel certificateDeviceViewModel = certificateDeviceProvider(parameters, certificateViewModel);
                    certificateDevices.Add(certificateDeviceViewModel);
                }
                else
                {
                    Log.Warn($"Failed to find matching device with DeviceId={result.DeviceId}");
                }
            }
            // The collected entries are pushed to the view model once, after every result has been
            // processed.
            viewCertificatesViewModel.Update(certificateDevices);
            
        }, UserInteractionTelemetryResources.ViewCertificates);
        // The dialog opens only after the progress work has been awaited, with the DeleteDialog
        // view.
        ViewService.ShowDialog<DeleteDialog>(owner, viewCertificatesViewModel);
    }

    /// <summary>
    /// Fetches and shows one device's active certificate without cancellation. A
    /// CommunicationException is only logged, so the dialog callback completes without showing
    /// anything; other exceptions propagate.
    /// </summary>
    private async Task ViewCertificateAsync(DeviceViewModel selectedDevice)
    {
        try
        {
            CertificateManagementResultDto result = await certificateFacade.GetActiveHttpsCertificateOnDeviceManagementAsync(new CertificateManagementRequestDto(selectedDevice.DeviceId, selectedDevice.Device.DeviceConnection), CancellationToken.None);
            // On an unsuccessful result, the details dialog still opens, holding a single entry
            // with the failure text and an empty second value.
            if (!result.IsSuccess)
            {
                Log.Warn("Could not fetch active certificate for device {0}", selectedDevice.Device.DeviceConnection.ToString());
                List<CertificateDetailsViewModel> certificateDetailsViewModels = new List<CertificateDetailsViewModel>
                {
                    new CertificateDetailsViewModel(new CertificateDetailsDto(Resources.CertificateManagement_FailedToRetrieveData, string.Empty))
                };
                CertificateDetailsDialogViewModel viewModelInternal = certificateDetailsProvider(certificateDetailsViewModels);
                ViewService.ShowDialog<CertificateDetailsDialog>(owner, viewModelInternal);
                return;
            }
            // On success, each certificate detail becomes a row. This view model is constructed
            // directly rather than through certificateDetailsProvider.
            CertificateDetailsDialogViewModel viewModel = new CertificateDetailsDialogViewModel((from CertificateDetailsDto detail in result.DeviceCertificateDto.Details
                                                                                                 select new CertificateDetailsViewModel(detail)).ToList());
            ViewService.ShowDialog<CertificateDetailsDialog>(owner, viewModel);
        }
        catch (CommunicationException exception)
        {
            Log.Warn(exception);
        }
    }

    /// <summary>
    /// Starts the server-side root job that applies the chosen HTTPS options to the given devices.
    /// The progress window awaits only the start call.
    /// </summary>
    private async Task SetHttpsConfigurationAsync(IEnumerable<IdDto> requestedDevices, HttpsOptions httpsOptions)
    {
        await progressService.ShowProgressWithTelemetryAsync(owner, async delegate (IProgressViewModel model, CancellationToken ct)
        {
            model.Title = Resources.SetHttpsConfigurationProgress_Title;
            model.Message = Resources.SetHttpsConfigurationProgress_Message;
            model.AddErrorMessage<Exception>(Resources.SetHttpsConfigurationProgress_Failure);
            // The sequence is copied into a list before the call, so it is enumerated once, when
            // the job starts.
            await httpsWhitelistFacade.StartSetHttpsConfigurationRootJobAsync(requestedDevices.ToList(), httpsOptions, ct);
        }, UserInteractionTelemetryResources.SetHttpsConfigurationDialog);
    }
}
