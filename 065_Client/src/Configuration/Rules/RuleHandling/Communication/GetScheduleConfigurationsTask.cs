/*
 * Fetches the schedule configuration list from the facade's GetAllScheduleConfigurations call as a
 * background task. It exposes that list through ScheduleConfigurations, which stays null until the
 * worker has run.
 */
namespace Client.Configuration.Rules.RuleHandling.Communication
{
    using System.Collections.Generic;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Schedule;

    public class GetScheduleConfigurationsTask : AsyncTask
	{
        private IList<ScheduleConfigurationDto> schedules;

		internal GetScheduleConfigurationsTask(IRemoteServer remoteServer) : base(remoteServer)
		{
		}

		public IList<ScheduleConfigurationDto> ScheduleConfigurations
		{
			get { return this.schedules; }
		}

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IScheduleConfigurationsFacade> serviceHelper = RemoteServer.GetFacade<IScheduleConfigurationsFacade>())
			{
				this.PostProgress(0);

                // The list is stored before the cancel check, so it is available even when the
                // task completes as cancelled. The field holds the facade's returned list itself,
                // not a copy.
                this.schedules = serviceHelper.Service.GetAllScheduleConfigurations();

				if (this.IsCancelPending == false)
				{
					return new AsyncTaskCompletedEventArgs(null, false, this);
				}

				return new AsyncTaskCompletedEventArgs(null, true, this);
			}
		}
    }
}
