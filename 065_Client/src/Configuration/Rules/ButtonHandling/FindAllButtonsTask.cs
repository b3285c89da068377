/*
 * Loads all button configuration data from the connected server in a background task, through a
 * remote caller taken from the service locator at construction. The worker calls only when no
 * cancel is pending and the server id is not empty, blocks on the result, and reports a failure as
 * the completion's error instead of throwing.
 */
using System;

using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.UI.Modules.Progress;
using Telvonex.Core.Logging;

using WindowsClientApi.Common.RemoteAsync;
using WindowsClientApi.Video.ButtonHandling;


namespace Client.Configuration.Rules.ButtonHandling
{
    public class FindAllButtonsTask : AsyncTask
    {
        private ButtonConfigurationDataDto buttonConfigurationDataDto;
        IRemoteCaller<IButtonHandlingFacade> buttonConfigurationCaller;

        public FindAllButtonsTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            this.IsCancelSupported = false;
            this.buttonConfigurationCaller = ServiceLocator.Get<IRemoteCaller<IButtonHandlingFacade>>();
        }

        public ButtonConfigurationDataDto ButtonConfigurationDataDto { get { return this.buttonConfigurationDataDto; } }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // With a pending cancel or an empty server id no call is made, and the task completes
            // with the cancelled flag true and ButtonConfigurationDataDto left unset.
            if (!this.IsCancelPending && this.RemoteServer.ServerId != Telvonex.ClientCommunication.Servers.ServerId.Empty)
            {
                var getAllButtonTask = this.buttonConfigurationCaller.CallAsync(
                        x => x.GetAllButtonDataAsync(this.RemoteServer.ServerId, CancellationToken.None)).OnServer(this.RemoteServer.ServerId);

                try
                {
                    // Reading Result blocks until the call ends and wraps any failure in an
                    // AggregateException, which the catch below logs and returns as the completion
                    // error.
                    this.buttonConfigurationDataDto = getAllButtonTask.Result;
                }
                catch (AggregateException exception)
                {
                    Log.Error("Aggregate Exception occurred while performing FindAllButtonsTask, {0}", exception);
                    return new AsyncTaskCompletedEventArgs(exception, false, this);
                }
                return new AsyncTaskCompletedEventArgs(null, false, this);
            }

            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
