/*
 * Holds the outcome of trying to start a firmware export: the server, whether the job started and,
 * if it did, the client job, download directory and job handles. The constructor is the only place
 * these values are set.
 */
using Client.Application.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.LongRunning;

namespace Client.Management.Firmware.Private.Upgrade
{
	public class ExportFirmwareParameters
	{
		/// <summary>
		/// ServerFirmwareService passes only serverId and false when the start fails, so ClientJob,
		/// DirectoryPath and JobHandles stay null in that case.
		/// </summary>
		public ExportFirmwareParameters(ServerId serverId, bool isStarted, IClientJob clientJob = null, string directoryPath = null, ClientJobHandleDto jobHandles = null)
		{
			ServerId = serverId;
			IsStarted = isStarted;
			ClientJob = clientJob;
			DirectoryPath = directoryPath;
			JobHandles = jobHandles;
		}

		public ServerId ServerId { get; private set; }

		public bool IsStarted { get; private set; }

		public IClientJob ClientJob { get; private set; }

		public string DirectoryPath { get; private set; }

		public ClientJobHandleDto JobHandles { get; private set; }
	}
}
