/*
 * Saves a mail account list on the server as a background task. It then replaces the held list
 * with the list the server returns, so SmtpServers reads the sent list before the run and the
 * server's reply after it.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Application.Smtp
{
    public class SetSmtpServersTask : AsyncTask
    {
        private MailAccountListDto smtpServers;

        internal SetSmtpServersTask(IRemoteServer remoteServer, MailAccountListDto smtpServers)
            : base(remoteServer)
        {
            this.smtpServers = smtpServers;
        }

        public MailAccountListDto SmtpServers
        {
            get
            {
                return this.smtpServers;
            }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IMailFacade> facade = RemoteServer.GetFacade<IMailFacade>())
            {
                PostProgress(0);
                // The reply overwrites the input even when the task then ends on the path where
                // the flag is true.
                smtpServers = facade.Service.SetMailAccounts(smtpServers);
                if (!IsCancelPending)
                    return new AsyncTaskCompletedEventArgs(null, false, this);
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
