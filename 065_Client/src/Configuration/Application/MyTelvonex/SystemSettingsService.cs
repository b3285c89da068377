/*
 * Factory for configuration tasks. Each method builds a new task bound to the remote server held
 * by the base class, and captures any value to send at creation. Nothing runs here: callers start
 * the returned task and read its results from it afterwards, such as SmtpServers or Results on the
 * mail tasks.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Common.SystemSettings;
using WindowsClientApi.Common.Logging;
using Client.Configuration.Application.MyTelvonex.Private;
using Client.Configuration.Application.Smtp;

namespace Client.Configuration.Application.MyTelvonex
{
    public class SystemSettingsService : ServiceBase
    {
        public SystemSettingsService(IRemoteServer remoteServer) : base(remoteServer) { }

        public GetTelvonexIdentityTask CreateGetTelvonexIdentityTask()
        {
            return new GetTelvonexIdentityTask(RemoteServer);
        }

        public GetTelvonexUserTask CreateGetTelvonexUserTask()
        {
            return new GetTelvonexUserTask(RemoteServer);
        }

        public SetTelvonexIdentityTask CreateSetTelvonexIdentityTask(TelvonexIdentityDto identity)
        {
            return new SetTelvonexIdentityTask(RemoteServer, identity);
        }

        public HasTelvonexIdentityTask CreateHasTelvonexIdentityTask()
        {
            return new HasTelvonexIdentityTask(RemoteServer);
        }

        /* Delete Log Interval */
        public GetDeleteLogIntervalTask CreateGetDeleteLogIntervalTask()
        {
            return new GetDeleteLogIntervalTask(RemoteServer);
        }

        public AsyncTask CreateSetDeleteLogIntervalTask(DeleteLogIntervalDto deleteLogInterval)
        {
            return new SetDeleteLogIntervalTask(RemoteServer, deleteLogInterval);
        }

        /* Smtp servers */
        public AsyncTask CreateGetSmtpServersTask()
        {
            // The return type is AsyncTask, so reading SmtpServers after completion needs a cast
            // to GetSmtpServersTask.
            return new GetSmtpServersTask(RemoteServer);
        }

        public AsyncTask CreateSetSmtpServersTask(MailAccountListDto smtpServers)
        {
            return new SetSmtpServersTask(RemoteServer, smtpServers);
        }

        public AsyncTask CreateTestSmtpServersTask(RecipientDto recipient, string subject, string message)
        {
            // The recipient, subject and message are passed on unchanged. The per-account outcome
            // is in TestSmtpServersTask.Results, which is likewise reached through a cast.
            return new TestSmtpServersTask(RemoteServer, recipient, subject, message);
        }
    }
}
