namespace WindowsClientApi.Common.MyTelvonex.Dtos
{
	using System.Runtime.Serialization;

	[DataContract]
	public class MyTelvonexUserDto : Dto
	{
		/// <summary>
		/// Reports only whether a password exists, so the password itself is not sent back to the
		/// client.
		/// </summary>
		public MyTelvonexUserDto(string userName, bool hasPassword)
		{
			this.UserName = userName;
			this.HasPassword = hasPassword;
		}

		/// <summary>
		/// MyTelvonex username
		/// </summary>
		[DataMember]
		public string UserName { get; private set; }

		/// <summary>
		/// Is MyTelvonex password set
		/// </summary>
		[DataMember]
		public bool HasPassword { get; private set; }
	}
}
