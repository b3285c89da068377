/*
 * Holds the settings of one SMTP server as change-notifying properties. The edit dialog changes it
 * in place, and Converter maps it to and from MailAccountDto.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Application.Smtp
{
	public class SmtpServerModel : Notifier
	{
		public string Address { get => Get<string>(); set => Set(value); }
		public int Port { get => Get<int>(); set => Set(value); }
		public int Rank { get => Get<int>(); set => Set(value); }
		public bool IsUsingTls { get => Get<bool>(); set => Set(value); }
		public bool IsUsingAuthentication { get => Get<bool>(); set => Set(value); }
		public string UserName { get => Get<string>(); set => Set(value); }
		public string Password { get => Get<string>(); set => Set(value); }
		public bool HasPasswordChanged { get => Get<bool>(); set => Set(value); }
		public string SenderEmail { get => Get<string>(); set => Set(value); }
		public string SenderName { get => Get<string>(); set => Set(value); }

		/// <summary>
		/// Copies every setting except HasPasswordChanged, so that flag is not carried over to the
		/// copy. The result is typed as object, so callers must cast it back to SmtpServerModel.
		/// </summary>
		public object Clone()
		{
			return new SmtpServerModel
			{
				Address = Address,
				Port = Port,
				Rank = Rank,
				IsUsingTls = IsUsingTls,
				IsUsingAuthentication = IsUsingAuthentication,
				UserName = UserName,
				Password = Password,
				SenderEmail = SenderEmail,
				SenderName = SenderName,
			};
		}
	}
}
