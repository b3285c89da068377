/*
 * Fetches disk information for one root directory from the recording storage settings facade as a
 * background task, and exposes it through DiskInfo once the worker has run. The path must be
 * non-null at construction.
 */
namespace Client.Configuration.Cameras.Record.Communication
{
    using System;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Video.Recording;

    public class GetDiskInfoTask : AsyncTask
    {
		private DiskInfoDto diskInfo;

		private String rootDirectory;

		internal GetDiskInfoTask(IRemoteServer remoteServer, String rootDirectory)
			: base(remoteServer)
		{
			if (rootDirectory == null)
			{
				throw new ArgumentNullException("rootDirectory");
			}

			this.rootDirectory = rootDirectory;
		}

		public DiskInfoDto DiskInfo
		{
			get { return this.diskInfo; }
		}

		protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IRecordingStorageSettingsFacade> serviceHelper = this.RemoteServer.GetFacade<IRecordingStorageSettingsFacade>())
			{
				this.PostProgress(0);
				// The remote call finishes before cancellation is checked, so diskInfo is filled
				// even when the task then reports itself cancelled.
				this.diskInfo = serviceHelper.Service.GetDiskInfo(this.rootDirectory);
			}

			if (this.IsCancelPending)
			{
				return new AsyncTaskCompletedEventArgs(null, true, this);
			}

			return new AsyncTaskCompletedEventArgs(null, false, this);
		}
	}
}
