/*
 * One job result entry: a result code, string parameters, a success flag and a status; only Status
 * stays publicly settable.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract]
	public class JobResultElementDto : Dto
	{
		public JobResultElementDto()
		{
		}

		public JobResultElementDto(JobResultCode resultCode, IEnumerable<string> parameters, bool success, JobResultStatus status)
		{
			// Copies the parameters into a new list, so the caller's sequence is enumerated once,
			// and a null sequence throws ArgumentNullException.
			this.Parameters = new List<string>(parameters);
			this.ResultCode = resultCode;
			this.Success = success;
			this.Status = status;
		}

		[DataMember]
		public JobResultCode ResultCode { get; private set; }

		[DataMember]
		public IList<string> Parameters { get; private set; }

		[DataMember]
		public bool Success { get; private set; }

		[DataMember]
		public JobResultStatus Status { get; set; }
	}
}
