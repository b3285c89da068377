namespace WindowsClientApi.Common.Remoting
{
	using System;
	using System.Runtime.Serialization;

	[DataContract]
	public class LogOnDto : Dto
	{
		/// <summary>
		/// Always stamps the base with this process's own server guid, so a log-on record names the
		/// server that issued it.
		/// </summary>
		public LogOnDto(string sessionId, string userSid, string serverFriendlyName)
			: base(ServerGuid)
		{
			this.SessionId = sessionId;
			this.UserSid = userSid;
			this.ServerFriendlyName = serverFriendlyName;
		}

		/// <summary>
		/// Session Id
		/// </summary>
		[DataMember]
		public string SessionId { get; private set; }

		/// <summary>
		/// Windows Sid
		/// </summary>
		[DataMember]
		public string UserSid { get; private set; }

		/// <summary>
		/// Friendly Name of the logged on Server
		/// </summary>
		[DataMember]
		public string ServerFriendlyName { get; private set; }

		/// <summary>
		/// The server's UTC time when the log-on was made; DateTime.MinValue when the server did not set it.
		/// </summary>
		[DataMember]
		public DateTime ServerUtcTime { get; set; }
	}
}
