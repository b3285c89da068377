using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.GlobalSettings
{
    /// <summary>
    /// A base class for view models of https and 802.1x
    /// Contains data and operations common to both
    /// </summary>
    [SuppressMessage(
        "SonarQube",
        "S3881:\"IDisposable\" should be implemented correctly",
        Justification = "Probably a false positive")]
    internal abstract class CertificateViewModelBase : DialogViewModelBase
    {        
        /// <summary>
        /// Reset to zero by each UpdateValuesAsync call and used only in the retry log messages.
        /// </summary>
        private int numberOfRetries;

        /// <summary>
        /// Gets the name of the view
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Implementations should drop their results when ct is cancelled or ServerId no longer
        /// equals serverId. Any non-fatal exception they throw leads to a retry one second later
        /// while the view is loaded.
        /// </summary>
        protected abstract Task UpdateValuesInternalAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Initializes common private members of the view model
        /// </summary>
        /// <param name="viewService">Small class containing window-related methods.</param>
        protected CertificateViewModelBase(IViewService viewService)
        {
            ViewService = viewService;
        }

        /// <summary>
        /// An event that is triggered when a new certificate is selected or the running HTTPS certificate is changed by the user outside
        /// the client
        /// </summary>
        public event EventHandler<CertificateUpdateEventArgs> ValuesChanged;

        /// <summary>
        /// Gets or sets the certificate validity period status
        /// </summary>
        public CertificateValidityPeriodStatusDto CertificateValidityPeriodStatus
        {
            get => Get<CertificateValidityPeriodStatusDto>();
            set
            {
                // Notifying all properties is needed because IsAboutToExpire,
                // IsCertificateInvalid, ValidityPeriodMessage and the Dot1X CA validator all
                // derive from this status and raise no notifications of their own.
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// True when selected certificate is about to expire, false otherwise.
        /// </summary>
        public bool IsAboutToExpire => CertificateValidityPeriodStatus == CertificateValidityPeriodStatusDto.AboutToExpire;

        /// <summary>
        /// True if certificate is before validity period or after validity period, false otherwise.
        /// </summary>
        public bool IsCertificateInvalid => CertificateValidityPeriodStatus is CertificateValidityPeriodStatusDto.BeforeValidityPeriod or CertificateValidityPeriodStatusDto.AfterValidityPeriod;

        /// <summary>
        /// Provides a tooltip if the CA certificate validity is about to expire / are outside validity start time.
        /// </summary>
        public string ValidityPeriodMessage => CertificateValidityPeriodStatus switch
        {
            CertificateValidityPeriodStatusDto.AboutToExpire => Resources.CertificateManagement_CertificateIsAboutToExpire_ToolTip,
            CertificateValidityPeriodStatusDto.BeforeValidityPeriod => Resources.CertificateManagement_CertificateBeforeValidityPeriod_ToolTip,
            CertificateValidityPeriodStatusDto.AfterValidityPeriod => Resources.CertificateManagement_CertificateExpired_ToolTip,
            _ => string.Empty
        };

        public bool IsEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }

        protected IViewService ViewService { get; }

        protected ServerId ServerId { get; private set; }

        /// <summary>
        /// Follows OnLoaded and OnUnloaded. Retries and post-apply updates only happen while it is
        /// true.
        /// </summary>
        protected bool IsLoaded { get; private set; }

        public override void OnLoaded()
        {
            base.OnLoaded();
            IsLoaded = true;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            IsLoaded = false;
        }

        public async Task UpdateValuesAsync(ServerId serverId, CancellationToken ct)
        {
            // Stored before loading starts, so loads still running for an earlier server see the
            // mismatch and discard their results.
            ServerId = serverId;
            numberOfRetries = 0;

            await UpdateValuesWithRetryAsync(serverId, ct);
        }

        /// <summary>
        /// Sends an event to all the registered recently opened location or client settings plugins
        /// to update their values
        /// </summary>
        /// <param name="serverId">The id of the selected server of the current connection</param>
        protected void SendUpdateValuesEvent(ServerId serverId)
        {
            ValuesChanged?.Invoke(this, new CertificateUpdateEventArgs(serverId));
        }

        protected void ShowFailureMessageBox()
        {
            ViewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.CertificateManagement_CertificateView_FailedToApplyConfiguration,
                Title,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                dialogTelemetryName: UserInteractionTelemetryResources.FailedToApplyConfiguration);
        }

        /// <summary>
        /// Called before every apply so that each apply runs on a fresh token.
        /// </summary>
        protected static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref cancellationTokenSource);
        }

        protected static void DisposeCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            CancellationTokenHandler.DisposeCancellationTokenSource(ref cancellationTokenSource);
        }

        /// <summary>
        /// Retries recursively with no upper limit. It stops on success, cancellation, or once the
        /// view is unloaded.
        /// </summary>
        private async Task UpdateValuesWithRetryAsync(ServerId serverId, CancellationToken ct)
        {
            // Keeps a cancelled caller from starting another fetch.
            if (ct.IsCancellationRequested)
            {
                return;
            }

            try
            {
                await UpdateValuesInternalAsync(serverId, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to fetch certificate settings: {e}");

                // An unloaded view gives up after the first failure and keeps its previous values.
                if (IsLoaded)
                {
                    try
                    {
                        await Task.Delay(1000, ct);
                    }
                    catch (OperationCanceledException)
                    {
                    }

                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    numberOfRetries++;
                    Log.Info($"Trying to fetch certificate settings again. Retry number {numberOfRetries}.");
                    await UpdateValuesWithRetryAsync(serverId, ct);
                    // Logged once per recursion level as the calls unwind, always with the final
                    // count. A success on retry 3 writes this line three times, each saying 3.
                    Log.Info($"Managed to fetch certificate settings after retry number {numberOfRetries}.");
                }
            }
        }
    }
}
