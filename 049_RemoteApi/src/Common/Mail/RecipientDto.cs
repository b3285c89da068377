/*
 * A stored recipient whose nullable id and version go to DBDto, plus a settable type and address.
 */
namespace WindowsClientApi.Common.Mail
{
	using System.Runtime.Serialization;


	[DataContract]
	public class RecipientDto : DBDto
	{
		[DataMember]
		public RecipientTypeDto RecipientType { get; set; }

		[DataMember]
		public string Address { get; set; }

		public RecipientDto(int? id, int? version, RecipientTypeDto type, string address)
			: base(id, version)
		{
			this.RecipientType = type;
			this.Address = address;
		}
	}
}
