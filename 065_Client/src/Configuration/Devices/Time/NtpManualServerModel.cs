/*
 * An NtpServerModel identified only by its host name, adding nothing.
 */
namespace Client.Configuration.Devices.Time
{
	public class NtpManualServerModel : NtpServerModel
	{
		public NtpManualServerModel(string hostName) : base(hostName)
		{
		}
	}
}
