/*
 * Sends a changed view frame to one server through the view facade as a background task, reporting
 * 10% progress first. The call is made even if a cancel is pending; that only flags the completion
 * result.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.LiveView.Views.Communication
{
	public class ModifyViewTask : AsyncTask
	{
		private readonly ViewFrameDto viewFrame;

		internal ModifyViewTask(IRemoteServer remoteServer, ViewFrameDto viewRoot)
			: base(remoteServer)
		{
			viewFrame = viewRoot;
		}


		protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IViewFacade> serviceHelper = RemoteServer.GetFacade<IViewFacade>())
			{
				PostProgress(10);

				serviceHelper.Service.Modify(viewFrame);

				return new AsyncTaskCompletedEventArgs(null, IsCancelPending, this);
			}
		}
	}
}
