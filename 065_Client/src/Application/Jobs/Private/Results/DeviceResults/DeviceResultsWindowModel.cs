/*
 * Builds the device results dialog state from a job: one row per device result, and a title made
 * from the job name, its start time and, when there are several servers, the server name.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Text;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Properties;
using Client.Properties;
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs.Private.Results.DeviceResults
{
    public class DeviceResultsWindowModel : DialogViewModelBase
    {
        public DeviceResultsWindowModel(IServerInformationService serverInformationService, ServerJob job)
        {
            // The job result must be a DeviceJobResultDto; the cast throws for any other type.
            foreach (var result in ((DeviceJobResultDto)job.JobResult).Results)
            {
                Results.Add(new DeviceResultModel(result));
            }

            // The start time, when present, is converted to local time; the server name is added
            // only when more than one server is known.
            Title = job.StartTime.HasValue ? Txt.I($"{job.Name} {job.StartTime.Value.ToLocalTime()}") : job.Name;
            if (serverInformationService.HasMoreThanOneServer)
            {
                Title = Resources.TaskProgressDialogViewModel_TitleFormat.FormatUI(Title, job.ServerName);
            }
        }

        public string Title { get; }

        public IConcurrentObservableCollection<DeviceResultModel> Results { get; } = new ConcurrentObservableCollection<DeviceResultModel>();
    }
}
