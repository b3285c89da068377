/*
 * Carries a user name and password, optionally tied to a server.
 */
namespace WindowsClientApi.Common.MyTelvonex.Dtos
{
	using System.Runtime.Serialization;

	using WindowsClientApi.Common.ServerManagement;

	[DataContract]
	public class MyTelvonexAccountDto : Dto
	{
		/// <summary>
		/// Passes serverId.ServerId to the Dto base, so a null serverId throws
		/// NullReferenceException before the body runs.
		/// </summary>
		public MyTelvonexAccountDto(ServerIdDto serverId, string userName, string password)
			: base(serverId.ServerId)
		{
			this.UserName = userName;
			this.Password = password;
		}

		public MyTelvonexAccountDto(string userName, string password)
		{
			this.UserName = userName;
			this.Password = password;
		}

		/// <summary>
		/// This private parameterless constructor leaves both properties null.
		/// </summary>
		private MyTelvonexAccountDto()
		{
		}

		/// <summary>
		/// MyTelvonex username
		/// </summary>
		[DataMember]
		public string UserName { get; private set; }

		/// <summary>
		/// MyTelvonex password
		/// </summary>
		[DataMember]
		public string Password { get; private set; }
	}
}
