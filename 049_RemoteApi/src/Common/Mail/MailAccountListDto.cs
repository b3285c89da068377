namespace WindowsClientApi.Common.Mail
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// The mail account list.
	/// </summary>
	[DataContract]
	public class MailAccountListDto : DBDto
	{
		/// <summary>
		/// Starts as an empty list so a fresh instance never hands out null, though the setter
		/// still accepts null.
		/// </summary>
		[DataMember]
		private IList<MailAccountDto> servers = new List<MailAccountDto>();

		/// <summary>
		/// Initializes a new instance of the <see cref="MailAccountListDto"/> class.
		/// </summary>
		public MailAccountListDto(int? id, int? version)
			: base(id, version)
		{
		}

		/// <summary>
		/// Gets or sets the servers.
		/// </summary>
		public IList<MailAccountDto> Servers
		{
			// Returns the live list, so callers that add to it change this object.
			get
			{
				return this.servers;
			}

			set
			{
				this.servers = value;
			}
		}

		// The name the newer SMTP settings page gives the list.
		public IList<MailAccountDto> MailAccounts { get => Servers; set => Servers = value; }
	}
}
