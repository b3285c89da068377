namespace WindowsClientApi.Common.Remoting
{
	using System;
	using System.Runtime.Serialization;

	[DataContract]
	public class ServerInformationDto : Dto
	{
		/// <summary>
		/// Lets a caller describe another server by its id; the single-argument overload describes
		/// this server.
		/// </summary>
		public ServerInformationDto(Guid serverId, string serverFriendlyName)
			: base(serverId)
		{
			this.ServerFriendlyName = serverFriendlyName;
		}

		public ServerInformationDto(string serverFriendlyName)
			: this(Dto.ServerGuid, serverFriendlyName)
		{
		}

		// Used for deserialization
		private ServerInformationDto()
		{
		}

		/// <summary>
		/// Friendly Name of the logged in Server
		/// </summary>
		[DataMember]
		public string ServerFriendlyName { get; private set; }
	}
}
