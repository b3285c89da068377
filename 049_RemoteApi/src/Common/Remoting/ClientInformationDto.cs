namespace RemoteApi.Common.Remoting
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Carries the identity of the client machine and the Windows user running it, both set once at
	/// construction.
	/// </summary>
	[DataContract]
	public class ClientInformationDto : Dto
	{
		public ClientInformationDto(string machineName, string machineWindowsUser)
		{
			this.MachineName = machineName;
			this.MachineWindowsUser = machineWindowsUser;
		}

		[DataMember]
		public string MachineWindowsUser { get; private set; }

		[DataMember]
		public string MachineName { get; private set; }
	}
}
