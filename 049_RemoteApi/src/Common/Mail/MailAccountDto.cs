namespace WindowsClientApi.Common.Mail
{
	using System.Runtime.Serialization;

	/// <summary>
	/// The mail account dto. Contains configuration for mail accounts.
	/// </summary>
	[DataContract]
	public class MailAccountDto : Dto
	{
		[DataMember]
		private string address;

		[DataMember]
		private int port;

		/// <summary>
		/// Several accounts travel together in a list, and rank records their order there.
		/// </summary>
		[DataMember]
		private int rank;

		[DataMember]
		private bool isUsingSsl;

		/// <summary>
		/// When this is false, the user name and password are presumably ignored by the sender.
		/// </summary>
		[DataMember]
		private bool isUsingAuthentication;

		[DataMember]
		private string userName;

		[DataMember]
		private string password;

		[DataMember]
		private string fromAddress;

		[DataMember]
		private string fromName;

		/// <summary>
		/// Initializes a new instance of the <see cref="MailAccountDto"/> class.
		/// </summary>
		/// <param name="address">
		/// The address.
		/// </param>
		/// <param name="port">
		/// The port.
		/// </param>
		/// <param name="rank">
		/// The rank.
		/// </param>
		/// <param name="isUsingSsl">
		/// The is using ssl.
		/// </param>
		/// <param name="isUsingAuthentication">
		/// The is using authentication.
		/// </param>
		/// <param name="userName">
		/// The user name.
		/// </param>
		/// <param name="password">
		/// The password.
		/// </param>
		/// <param name="fromAddress">
		/// The from Address.
		/// </param>
		/// <param name="fromName">
		/// The from Name.
		/// </param>
		public MailAccountDto(string address, int port, int rank, bool isUsingSsl, bool isUsingAuthentication, string userName, string password, string fromAddress, string fromName)
		{
			this.address = address;
			this.port = port;
			this.rank = rank;
			this.isUsingSsl = isUsingSsl;
			this.isUsingAuthentication = isUsingAuthentication;
			this.userName = userName;
			this.password = password;
			this.fromAddress = fromAddress;
			this.fromName = fromName;
		}

		/// <summary>
		/// Gets or sets the address.
		/// </summary>
		public string Address
		{
			get
			{
				return this.address;
			}

			set
			{
				this.address = value;
			}
		}

		/// <summary>
		/// Gets or sets the port.
		/// </summary>
		public int Port
		{
			get
			{
				return this.port;
			}

			set
			{
				this.port = value;
			}
		}

		/// <summary>
		/// Gets or sets the rank.
		/// </summary>
		public int Rank
		{
			get
			{
				return this.rank;
			}

			set
			{
				this.rank = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether is using ssl.
		/// </summary>
		public bool IsUsingSsl
		{
			get
			{
				return this.isUsingSsl;
			}

			set
			{
				this.isUsingSsl = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether is using authentication.
		/// </summary>
		public bool IsUsingAuthentication
		{
			get
			{
				return this.isUsingAuthentication;
			}

			set
			{
				this.isUsingAuthentication = value;
			}
		}

		/// <summary>
		/// Gets or sets the user name.
		/// </summary>
		public string UserName
		{
			get
			{
				return this.userName;
			}

			set
			{
				this.userName = value;
			}
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		public string Password
		{
			get
			{
				return this.password;
			}

			set
			{
				this.password = value;
			}
		}

		/// <summary>
		/// Gets or sets the from address.
		/// </summary>
		public string FromAddress
		{
			get
			{
				return this.fromAddress;
			}

			set
			{
				this.fromAddress = value;
			}
		}

		/// <summary>
		/// Gets or sets the from name.
		/// </summary>
		public string FromName
		{
			get
			{
				return this.fromName;
			}

			set
			{
				this.fromName = value;
			}
		}

		// The newer SMTP settings page's form: rank first, TLS, whether the password was changed, the sender.
		public MailAccountDto(int rank, string address, int port, bool isUsingTls, bool isUsingAuthentication, string userName, string password, bool hasPasswordChanged, string senderEmail, string senderName)
			: this(address, port, rank, isUsingTls, isUsingAuthentication, userName, password, senderEmail, senderName)
		{
			HasPasswordChanged = hasPasswordChanged;
		}

		/// <summary>
		/// False when Password holds no new password (the server keeps the stored one).
		/// </summary>
		[DataMember]
		public bool HasPasswordChanged { get; set; }

		public bool IsUsingTls { get => IsUsingSsl; set => IsUsingSsl = value; }

		public string SenderEmail { get => FromAddress; set => FromAddress = value; }

		public string SenderName { get => FromName; set => FromName = value; }
	}
}
