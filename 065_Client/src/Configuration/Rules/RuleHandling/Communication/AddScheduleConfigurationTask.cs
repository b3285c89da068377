/*
 * Adds one schedule configuration on the server through the schedule configurations facade and
 * keeps the configuration the server returns in Result. The schedule must not be null, and the
 * task cannot be cancelled.
 */
namespace Client.Configuration.Rules.RuleHandling.Communication
{
    using System;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Schedule;

	public class AddScheduleConfigurationTask : AsyncTask
	{
        private ScheduleConfigurationDto schedule;

		internal AddScheduleConfigurationTask(IRemoteServer remoteServer, ScheduleConfigurationDto schedule) : base(remoteServer)
		{
            if (schedule == null)
            {
                throw new ArgumentNullException("schedule");
            }

			this.schedule = schedule;
			this.IsCancelSupported = false;
		}

		public ScheduleConfigurationDto Result { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IScheduleConfigurationsFacade> serviceHelper = RemoteServer.GetFacade<IScheduleConfigurationsFacade>())
			{
				this.PostProgress(0);

                // Result holds what the server returns rather than the schedule that was passed
                // in.
                Result = serviceHelper.Service.AddScheduleConfiguration(this.schedule);

				// The cancel check remains even though cancellation is switched off in the
				// constructor.
				if (this.IsCancelPending == false)
				{
					return new AsyncTaskCompletedEventArgs(null, false, this);
				}

				return new AsyncTaskCompletedEventArgs(null, true, this);
			}
		}
	}
}
