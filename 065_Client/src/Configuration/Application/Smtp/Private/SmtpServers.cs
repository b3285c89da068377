/*
 * Wraps each SMTP server operation on the mail facade in a progress dialog with telemetry, owned
 * by the given window. GetAsync, SetAsync and TestAsync each set the dialog's title, message and
 * failure text, then await one facade call with the token the progress service supplies, and
 * return that call's result. EditAsync chains these: it loads the accounts through GetAsync, then
 * opens a modal list dialog on the converted data, with a server selection view model built by the
 * injected provider.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Application.Smtp.Private
{
    /// <summary>
    ///     Class for setting and editing <see cref="WindowsClientApi" /> SMTP servers.
    /// </summary>
    /// <remarks>
    ///     This class depends on <see cref="IMailFacade" /> for changes to configuration items in
    ///     relation to SMTP servers.
    /// </remarks>
    public class SmtpServers : ISmtpServers
    {
        /// <summary>
        /// Every read, write and test of SMTP accounts goes through this facade; the class holds no
        /// other state than these three injected references.
        /// </summary>
        private readonly IMailFacade mailFacade;

        private readonly IProgressService progressService;
        /// <summary>
        /// Used only in EditAsync, to turn server selection parameters into the view model the list
        /// dialog shows.
        /// </summary>
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SmtpServers" /> class.
        /// </summary>
        public SmtpServers(
            IMailFacade mailFacade,
            IProgressService progressService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider)
        {
            this.mailFacade = mailFacade;
            this.progressService = progressService;
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
        }

        /// <inheritdoc />
        public Task<MailAccountListDto> GetAsync(Window owner, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            // The owner is checked first because it is handed to the progress service as the owner
            // of the progress dialog.
            owner.RequiresNotNull();

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.SmtpServers_Title;
                    model.Message = Resources.SmtpServers_Get;
                    // The failure text is registered against Exception, the base type, and before
                    // the facade call that may fail.
                    model.AddErrorMessage<Exception>(Resources.SmtpServers_Failed_Get);

                    // serverId is converted by an explicit cast to the facade's DTO type; ct is
                    // the token the progress service passes to this delegate.
                    MailAccountListDto smtpServers = await mailFacade.GetMailAccountsAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId, ct);
                    return smtpServers;
                },
                UserInteractionTelemetryResources.RetrievingSmtpServers);
        }

        /// <inheritdoc />
        public Task<MailAccountListDto> SetAsync(Window owner, Telvonex.ClientCommunication.Servers.ServerId serverId, MailAccountListDto smtpServers)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                           {
                    model.Title = Resources.SmtpServers_Title;
                    model.Message = Resources.SmtpServers_Set;
                    model.AddErrorMessage<Exception>(Resources.SmtpServers_Failed_Set);

                    // The caller gets the list the facade returns after the write, not the list it
                    // sent.
                    MailAccountListDto updatedSmtpServers =
                                   await mailFacade.SetMailAccountsAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId, smtpServers, ct);

                    return updatedSmtpServers;
                },
                UserInteractionTelemetryResources.UpdatingSmtpServers);
        }

        /// <inheritdoc />
        public Task<System.Collections.Generic.IList<MailAccountTestDto>> TestAsync(
            Window owner,
            Telvonex.ClientCommunication.Servers.ServerId serverId,
            RecipientDto recipient,
            string subject,
            string message)
        {
            owner.RequiresNotNull();

            return progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.SmtpServers_Title;
                    model.Message = Resources.SmtpServers_Test;
                    model.AddErrorMessage<Exception>(Resources.SmtpServers_Failed_Test);

                    // Recipient, subject and message go to the facade as given, and its result
                    // list is returned unchanged.
                    System.Collections.Generic.IList<MailAccountTestDto> smtpTestResult =
                        await mailFacade.TestMailAccountsAsync(
                            (WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId,
                            recipient,
                            subject,
                            message,
                            ct);

                    return smtpTestResult;
                },
                UserInteractionTelemetryResources.TestSmtpServers);
        }

        /// <inheritdoc />
        public async Task EditAsync(Window owner, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            owner.RequiresNotNull();

            // Loading goes through GetAsync, so the user sees the same progress dialog as a plain
            // read before the editor opens.
            MailAccountListDto mailAccountListDto = await GetAsync(owner, serverId);

            // When the list is null, no dialog opens and the task completes without error.
            if (mailAccountListDto != null)
            {
                // The selection is tied to serverId, and the predicate admits servers only where
                // the permission allows managing the system; the two false flags are passed as
                // they stand.
                var siteSelectionViewModel =
                    new ServerSelectionControlParameters(
                        serverId,
                        false,
                        permission => permission.CanManageSystem,
                        false);

                // The DTO list is converted to domain objects before the dialog receives it.
                var listSmtpDialog = new ListSmtpDialog
                {
                    Owner = owner,
                    SmtpServers = DtoDOConverter.ConvertToSmtpServersDO(
                        mailAccountListDto),
                    ServerSelectionViewModel = serverSelectionViewModelProvider(siteSelectionViewModel)
                };

                // ShowDialog blocks until the modal dialog closes, so EditAsync completes only
                // after that; its result is not used.
                listSmtpDialog.ShowDialog();
            }
        }
    }
}
