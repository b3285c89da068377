/*
 * Removes a layout item under a view root folder on one server through the view facade as a
 * background task. It reports 10% progress, makes the call and returns no error; a pending cancel
 * only flags the result.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.LiveView.Views.Communication
{
	public class RemoveViewTask : AsyncTask
	{
		private LayoutItemDto removee;
		private FolderViewFrameDto viewRoot;

		internal RemoveViewTask(IRemoteServer remoteServer, LayoutItemDto removeItem, FolderViewFrameDto root)
			: base(remoteServer)
		{
			removee = removeItem;
			viewRoot = root;
		}
		
		protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IViewFacade> serviceHelper = RemoteServer.GetFacade<IViewFacade>())
			{
				PostProgress(10);

				// The facade takes the root first and the item second, the reverse of the
				// constructor's order.
				serviceHelper.Service.Remove(viewRoot, removee);

				return new AsyncTaskCompletedEventArgs(null, IsCancelPending, this);
			}
		}
	}
}
