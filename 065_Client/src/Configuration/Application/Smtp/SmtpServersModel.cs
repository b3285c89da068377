/*
 * Holds the SMTP server list of one database record. DatabaseModel keeps the record's Id, Version
 * and ServerId, and the constructor starts Servers as an empty concurrent observable collection.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;

namespace Client.Configuration.Application.Smtp
{
	public class SmtpServersModel : DatabaseModel
	{
		public SmtpServersModel(int? id, int? version, ServerId serverId)
			: base(id, version, serverId)
		{
			Servers = new ConcurrentObservableCollection<SmtpServerModel>();
		}

		public IConcurrentObservableCollection<SmtpServerModel> Servers { get => Get<IConcurrentObservableCollection<SmtpServerModel>>(); set => Set(value); }
	}
}
