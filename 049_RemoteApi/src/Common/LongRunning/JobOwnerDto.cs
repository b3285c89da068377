namespace WindowsClientApi.Common.LongRunning
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Identifies who started a job by account name, domain and Windows SID, and the machine it was started from.
	/// </summary>
	[DataContract]
	public class JobOwnerDto
	{
		public JobOwnerDto(string name, string domain, string sid)
		{
			this.Name = name;
			this.Domain = domain;
			this.Sid = sid;
		}

		[DataMember]
		public string Name { get; private set; }

		[DataMember]
		public string Domain { get; private set; }

		[DataMember]
		public string Sid { get; private set; }

		[DataMember]
		public string MachineName { get; private set; }

		/// <summary>
		/// "domain\name", or the name alone without a domain.
		/// </summary>
		public string UserAndDomain => string.IsNullOrEmpty(Domain) ? Name : Domain + "\\" + Name;
	}
}
