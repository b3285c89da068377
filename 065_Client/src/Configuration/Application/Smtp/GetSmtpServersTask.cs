/*
 * Fetches the mail accounts from the server as a background task and keeps them for the caller,
 * who reads SmtpServers after completion.
 */
using WindowsClientApi.Common.Mail;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;

namespace Client.Configuration.Application.Smtp
{
    public class GetSmtpServersTask : AsyncTask
    {
        private MailAccountListDto smtpServers;

        internal GetSmtpServersTask(IRemoteServer remoteServer) : base(remoteServer) { }

        /// <summary>
        /// Null until the worker has run. It is set even when a cancel is pending, because the
        /// fetch finishes before the check.
        /// </summary>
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
                smtpServers = facade.Service.GetMailAccounts();
                if (!IsCancelPending)
                    return new AsyncTaskCompletedEventArgs(null, false, this);
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
