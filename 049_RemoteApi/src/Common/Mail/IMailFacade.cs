namespace WindowsClientApi.Common.Mail
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common.Mail;
	using WindowsClientApi.Common.ServerManagement;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	/// <summary>
	/// This is the only contract in this set without the Acm attribute.
	/// </summary>
	[ServiceContract()]
	public interface IMailFacade
	{
		Task<MailAccountListDto> GetMailAccountsAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		/// <summary>
		/// Sends the full account list and returns the stored list, which the caller should use in
		/// place of what it sent.
		/// </summary>
		Task<MailAccountListDto> SetMailAccountsAsync(ServerIdDto serverId, MailAccountListDto accounts, System.Threading.CancellationToken ct);
		/// <summary>
		/// Returns one result per account, so one bad account does not fail the whole test.
		/// </summary>
		Task<IList<MailAccountTestDto>> TestMailAccountsAsync(ServerIdDto serverId, RecipientDto recipient, string subject, string messageText, System.Threading.CancellationToken ct);
		/// <summary>
		/// True when the server has at least one mail account to send with.
		/// </summary>
		Task<bool> HasMailAccountsAsync(ServerIdDto serverId, System.Threading.CancellationToken ct = default);
	}

	/// <summary>
	/// None (0) is what an unset status deserializes to, so it means "not tested" and is not the
	/// same as Ok (2).
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum MailStatusCode
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		None = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Error = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerContactError = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		RecipientError = 4,
	}

	/// <summary>
	/// To (0) is the default when the field is omitted.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum RecipientTypeDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		To = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		[SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId="Member")]
		Cc = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Bcc = 2,

		// The names the email action's recipient choice gives these types (not in the contract).
		ToAndCc = To,
		CcOnly = Cc,
		BccOnly = Bcc,
		// The names the server e-mail page gives the same values.
		CC = Cc,
		BCC = Bcc
	}
}
