/*
 * Backs the miscellaneous certificate settings page, which holds how many days before expiry a
 * warning is given for the selected server. UpdateValuesInternalAsync loads that value through the
 * certificate facade and records it as the server-confirmed baseline. The command runs Apply,
 * which sends the value after a one-second wait under applyCts. On success it moves the baseline
 * and raises WarningDaysChanged; after a non-fatal failure it restores the baseline. ServerId is
 * captured first so that late results do not touch another server's value.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.GlobalSettings.Certificate
{
    internal class CertificateMiscViewModel : CertificateViewModelBase
    {
        /* External dependencies */

        private readonly ICertificateFacade certificateFacade;

        /* State */

        private CancellationTokenSource applyCts;
        /// <summary>
        /// Last warning-days value confirmed by the server, and the rollback target after a failed
        /// apply.
        /// </summary>
        private int warningDaysOriginal;

        public CertificateMiscViewModel(
            ICertificateFacade certificateFacade,
            IViewService viewService)
            : base(viewService)
        {
            this.certificateFacade = certificateFacade;

            // Each invocation starts a new apply of the current ExpirationWarningDays.
            WarningDaysChangedCommand = new RelayCommand(Apply);
        }

        /// <summary>
        /// Raised with null event args after the server accepted a new value while the page still
        /// shows that server.
        /// </summary>
        public event EventHandler WarningDaysChanged;

        public ICommand WarningDaysChangedCommand { get; }

        public override string Title => Resources.CertificateManagement_CertificateMiscView_Title;

        /// <summary>
        /// These bounds are exposed for the view; this class itself does not clamp
        /// ExpirationWarningDays.
        /// </summary>
        public int MinDays => 1;

        public int MaxDays => 1000;

        public int ExpirationWarningDays
        {
            get => Get<int>();
            set => Set(value);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            DisposeCancellationTokenSource(ref applyCts);
        }

        /// <inheritdoc/>
        public object[] GetFilterableObjects()
        {
            return [Title];
        }

        /* Private methods */

        protected override async Task UpdateValuesInternalAsync(ServerId serverId, CancellationToken ct)
        {
            var dto = await certificateFacade.GetCertificateSettingsAsync(serverId);
            // Drops a late or cancelled load so it cannot overwrite another server's value.
            if (ct.IsCancellationRequested || ServerId != serverId)
            {
                return;
            }

            UpdateProperties(dto);
        }

        private void UpdateProperties(CertificateSettingsDto certificateSettingsDto)
        {
            ExpirationWarningDays = certificateSettingsDto.ExpirationWarningDays;
            warningDaysOriginal = ExpirationWarningDays;
        }

        private async Task ApplyWarningDaysAsync(ServerId serverId, CancellationToken ct)
        {
            // Read before the wait, so the value sent is the one present when Apply ran.
            var warningDays = ExpirationWarningDays;
            // Cancelling applyCts during this wait throws before the facade is called.
            await Task.Delay(1000, ct);
            ct.ThrowIfCancellationRequested();

            var dto = new CertificateSettingsDto(warningDays);
            // Success is simply the absence of an exception; no status is checked.
            await certificateFacade.SetCertificateSettingsAsync(serverId, dto, ct);
        }

        private void Apply()
        {
            RenewCancellationTokenSource(ref applyCts);
            ApplyAsync(applyCts.Token).CrashOnFaulted();
        }

        private async Task ApplyAsync(CancellationToken ct)
        {
            // Captured so that the baseline update, the notification and the rollback only happen
            // while the same server is selected.
            var serverId = ServerId;
            try
            {
                await ApplyWarningDaysAsync(serverId, ct);
                if (IsLoaded && ServerId == serverId)
                {
                    warningDaysOriginal = ExpirationWarningDays;
                    WarningDaysChanged?.Invoke(this, null);
                }
            }
            catch (OperationCanceledException)
            {
                // Intentionally left blank
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                ShowFailureMessageBox();
                if (ServerId == serverId)
                {
                    // Restores the confirmed value. For example, a rejected 200 reverts to a
                    // previously confirmed 30.
                    Set(warningDaysOriginal, nameof(ExpirationWarningDays));
                }
            }
        }
    }
}
