/*
 * Server event arguments that carry a ServerJobDto, set once in the constructor.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System.Runtime.Serialization;

	[DataContract]
	public class JobProgressEventArgs : ServerEventArgs
	{
		public JobProgressEventArgs(ServerJobDto job)
		{
			this.Job = job;
		}

		[DataMember]
		public ServerJobDto Job { get; private set; }
	}
}
