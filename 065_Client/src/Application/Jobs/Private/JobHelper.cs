/*
 * Treats a job as finished when its status is anything other than Pending, New or Started.
 */
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs.Private
{
	internal static class JobHelper
	{
		public static bool IsFinished(this ServerJob job)
		{
			return job.Status != JobStatus.Pending &&
				   job.Status != JobStatus.New &&
				   job.Status != JobStatus.Started;
		}
	}
}
