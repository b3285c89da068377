/*
 * Maps a job status to the localized text shown for it in the task list. An unlisted status throws
 * the exception built by Asserter.FailException.
 */
using Client.Properties;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    internal class TasklistText
    {
        internal static string GetStatusText(JobStatusDto status)
        {
            switch (status)
            {
                case JobStatusDto.Queued:
                    return Resources.StatusToTasklistTextConverter_Waiting;
                // Both running states share one return, so the list shows a job running on the
                // client the same as any other running job.
                case JobStatusDto.Running:
                case JobStatusDto.RunningBackgroundOnClient:
                    return Resources.StatusToTasklistTextConverter_Running;
                case JobStatusDto.Canceling:
                    return Resources.StatusToTasklistTextConverter_Canceling;
                case JobStatusDto.Canceled:
                    return Resources.StatusToTasklistTextConverter_Canceled;
                case JobStatusDto.Successful:
                    return Resources.StatusToTasklistTextConverter_Finished;
                case JobStatusDto.Failed:
                    return Resources.StatusToTasklistTextConverter_FinishedWithError;
                case JobStatusDto.LostContactWithServer:
                    return Resources.StatusToTasklistTextConverter_NoContactWithServer;
                case JobStatusDto.FinishedDuringReconnect:
                    return Resources.StatusToTasklistTextConverter_FinishedDuringReconnect;
                default:
                    // The message includes the status value, which helps trace an unexpected
                    // status back to its source.
                    throw Telvonex.Core.Contracts.Asserter.FailException("Unexpected job status: " + status);
            }
        }
    }
}
