/*
 * Pairs a mail account with a MailStatusCode; both are set once in the constructor and exposed
 * read-only.
 */
namespace WindowsClientApi.Common.Mail
{
	using System.Runtime.Serialization;

	[DataContract]
	public class MailAccountTestDto : Dto
	{
		public MailAccountTestDto(MailAccountDto mailAccountDto, MailStatusCode mailStatusCode)
		{
			this.MailAccountDto = mailAccountDto;
			this.MailStatusCode = mailStatusCode;
		}

		[DataMember]
		public MailAccountDto MailAccountDto { get; private set; }

		[DataMember]
		public MailStatusCode MailStatusCode { get; private set; }
	}
}
