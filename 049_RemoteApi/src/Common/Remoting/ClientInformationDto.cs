/*
 * Describes a client by its machine name and Windows user, optionally with the user's SID and
 * preferred language.
 */
namespace WindowsClientApi.Common.Remoting
{
	using System.Runtime.Serialization;

	[DataContract]
	public class ClientInformationDto : Dto
	{
		public ClientInformationDto(string machineName, string machineWindowsUser)
		{
			this.MachineName = machineName;
			this.MachineWindowsUser = machineWindowsUser;
		}

		/// <summary>
		/// Chains to the two-argument constructor for the machine name and user, then adds the SID
		/// and language; with the shorter constructor, both of these stay null.
		/// </summary>
		public ClientInformationDto(string machineName, string machineWindowsUser, string machineWindowsUserSid, string preferredLanguage)
			: this(machineName, machineWindowsUser)
		{
			this.MachineWindowsUserSid = machineWindowsUserSid;
			this.PreferredLanguage = preferredLanguage;
		}

		[DataMember]
		public string MachineWindowsUser { get; private set; }

		[DataMember]
		public string MachineWindowsUserSid { get; private set; }

		/// <summary>
		/// Language tag the user prefers (e.g. "en-US"), or null.
		/// </summary>
		[DataMember]
		public string PreferredLanguage { get; private set; }

		[DataMember]
		public string MachineName { get; private set; }
	}
}
