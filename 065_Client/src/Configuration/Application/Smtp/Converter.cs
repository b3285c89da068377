/*
 * Maps the mail-account DTOs to the SMTP server models and back. Each direction has one list-level
 * method that keeps the list's Id and Version, loops over the entries and hands each one to a
 * private per-account mapper. Only the incoming direction reads ServerId, casting it to ServerId.
 */
using WindowsClientApi.Common.Mail;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Configuration.Application.Smtp
{
	internal static class Converter
	{
		internal static SmtpServersModel ConvertToSmtpServersModel(MailAccountListDto mailAccountListDto)
		{
			SmtpServersModel servers = new(mailAccountListDto.Id, mailAccountListDto.Version, (ServerId)mailAccountListDto.ServerId);
			foreach (MailAccountDto mailAccount in mailAccountListDto.MailAccounts)
			{
				servers.Servers.Add(ConvertToSmtpServerModel(mailAccount));
			}

			return servers;
		}

		internal static MailAccountListDto ConvertToMailAccountListDto(SmtpServersModel smtpServersModel)
		{
			// MailAccounts starts as a new empty list so that the loop can Add to it; an empty
			// Servers collection therefore yields an empty list, not null.
			MailAccountListDto mailAccountListDto = new(smtpServersModel.Id, smtpServersModel.Version)
			{
				MailAccounts = new List<MailAccountDto>()
			};

			foreach (SmtpServerModel server in smtpServersModel.Servers)
			{
				mailAccountListDto.MailAccounts.Add(ConvertToMailAccountDto(server));
			}

			return mailAccountListDto;
		}

		private static SmtpServerModel ConvertToSmtpServerModel(MailAccountDto mailAccount)
		{
			return new SmtpServerModel
			{
				Address = mailAccount.Address,
				Port = mailAccount.Port,
				Rank = mailAccount.Rank,
				IsUsingTls = mailAccount.IsUsingTls,
				IsUsingAuthentication = mailAccount.IsUsingAuthentication,
				UserName = mailAccount.UserName,
				Password = mailAccount.Password,
				SenderEmail = mailAccount.SenderEmail,
				SenderName = mailAccount.SenderName,
			};
		}

		private static MailAccountDto ConvertToMailAccountDto(SmtpServerModel smtpServerModel)
		{
			// HasPasswordChanged goes out to the DTO so the receiver can tell a new password from
			// the unchanged one. ConvertToSmtpServerModel never sets it when loading.
			return new MailAccountDto(smtpServerModel.Rank, smtpServerModel.Address, smtpServerModel.Port, smtpServerModel.IsUsingTls,
				smtpServerModel.IsUsingAuthentication, smtpServerModel.UserName, smtpServerModel.Password, smtpServerModel.HasPasswordChanged,
				smtpServerModel.SenderEmail, smtpServerModel.SenderName);
		}
	}
}
