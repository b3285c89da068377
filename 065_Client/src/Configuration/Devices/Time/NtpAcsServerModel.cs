/*
 * Adds the name of the server supplying this host to the address-based NtpServerModel.
 */
namespace Client.Configuration.Devices.Time
{
	public class NtpAcsServerModel : NtpServerModel
	{
		public NtpAcsServerModel(string hostName, string serverName) : base(hostName)
		{
			ServerName = serverName;
		}

		public string ServerName { get; }
	}
}
