/*
 * Adds a new view frame to a folder frame on one server as a background task. The worker opens a
 * view facade, reports 10% progress, and calls Add with the folder, the new frame and the layout
 * index. The frame Add returns is kept in CreatedViewFrameDto, which is null until then.
 * Cancellation is not checked before the call; a pending cancel only marks the completion as
 * cancelled after the frame is added.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.LiveView.Views.Communication
{
    public class CreateViewFrameInViewGroupTask : AsyncTask
    {
        private FolderViewFrameDto containingFolderViewFrameDto;
        private ViewFrameDto newViewFrameDto;
        private int layoutIndex;
        private ViewFrameDto createdViewFrameDto;

        internal CreateViewFrameInViewGroupTask(IRemoteServer remoteServer, ViewFrameDto newViewFrameDto, int layoutIndex, FolderViewFrameDto containingFolderViewFrameDto)
            : base(remoteServer)
        {
            this.newViewFrameDto = newViewFrameDto;
            this.layoutIndex = layoutIndex;
            this.containingFolderViewFrameDto = containingFolderViewFrameDto;
        }

        public ViewFrameDto CreatedViewFrameDto
        {
            get
            {
                return createdViewFrameDto;
            }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // The facade helper is disposed when the block ends, even if Add throws; exceptions
            // are not caught here.
            using (IServiceHelper<IViewFacade> serviceHelper = RemoteServer.GetFacade<IViewFacade>())
            {
                PostProgress(10);

                createdViewFrameDto = serviceHelper.Service.Add(containingFolderViewFrameDto, newViewFrameDto, layoutIndex);

                return new AsyncTaskCompletedEventArgs(null, IsCancelPending, this);
            }
        }
    }
}
