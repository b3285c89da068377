/*
 * Asks the server, as a background task, to test its mail accounts with the given recipient,
 * subject and message. It keeps the returned map from each account to its status code.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Application.Smtp
{
    public class TestSmtpServersTask : AsyncTask
    {
        private RecipientDto recipient;
        private string subject;
        private string message;
        private IDictionary<MailAccountDto, MailStatusCode> results;

        internal TestSmtpServersTask(IRemoteServer remoteServer, RecipientDto recipient, string subject, string message) : base(remoteServer)
        {
            this.recipient = recipient;
            this.subject = subject;
            this.message = message;
        }

        /// <summary>
        /// Null before the worker runs. It holds the server's map even when the task ends with the
        /// flag set to true, so check that flag before relying on it.
        /// </summary>
        public IDictionary<MailAccountDto, MailStatusCode> Results
        {
            get
            {
                return results;
            }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IMailFacade> facade = RemoteServer.GetFacade<IMailFacade>())
            {
                PostProgress(0);
                results = facade.Service.TestMailAccounts(recipient, subject, message);
                // The test runs to the end regardless of cancellation; only the returned flag
                // reflects a pending cancel.
                if (!IsCancelPending)
                    return new AsyncTaskCompletedEventArgs(null, false, this);
            }
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
