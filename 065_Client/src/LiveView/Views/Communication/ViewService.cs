/*
 * Creates the background tasks for live view layouts on one server, such as loading view groups,
 * adding, copying, moving, removing and modifying view frames, and downloading or uploading map
 * images, each bound to the base class's remote server. It also relays view events from the event
 * messenger, filtered to this server's id, through its own ViewEvent.
 */
using System;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.LiveView.Views.Private.Communication;
using WindowsClientApi.Common;
using WindowsClientApi.Video.LiveViewLayout;


namespace Client.LiveView.Views.Communication
{
    public class ViewService : Telvonex.ClientCommunication.ServiceBase
    {
        /// <summary>
        /// Captured once at construction; the subscription filter compares incoming events against
        /// this value, so events for other servers never reach ViewEvent.
        /// </summary>
        private readonly Telvonex.ClientCommunication.Servers.ServerId serverId;

        public ViewService(IRemoteServer remoteServer, IEventMessenger eventMessenger)
            : base(remoteServer)
        {
            // The empty handler keeps ViewEvent non-null, so OnViewEvent can raise it without a
            // null check even when nobody else has subscribed.
            ViewEvent += (sender, e) => { };
            serverId = remoteServer.ServerId;
            // The filter casts the stored server id to a Guid and passes on only events whose
            // ServerId equals it, with OnViewEvent as the handler.
            eventMessenger.Subscribe<ViewEventArgs>(OnViewEvent, e => e.ServerId == (Guid)serverId);
        }

        public event EventHandler<ViewEventArgs> ViewEvent;

        public GetViewGroupsTask CreateGetViewsTask()
        {
            return new GetViewGroupsTask(RemoteServer);
        }

        public CreateViewFrameInViewGroupTask CreateCreateViewFrameInViewGroupTask(ViewFrameDto viewFrameInfo, int layoutInfo,
                                                                                    FolderViewFrameDto groupToAddTo)
        {
            return new CreateViewFrameInViewGroupTask(RemoteServer, viewFrameInfo, layoutInfo, groupToAddTo);
        }

        public AddViewFrameReferenceToViewRootTask CreateAddViewFrameReferenceToViewGroupTask(ContainerViewFrameDto theFrame,
                                                                            int layoutInfo,
                                                                            FolderViewFrameDto theGroup)
        {
            return new AddViewFrameReferenceToViewRootTask(RemoteServer, theFrame, layoutInfo, theGroup);
        }

        public CopyViewFrameToViewRootTask CreateCopyViewFrameToViewGroupTask(ViewFrameDto theFrame, int layoutInfo,
                                                                                FolderViewFrameDto theGroup)
        {
            return new CopyViewFrameToViewRootTask(RemoteServer, theFrame, layoutInfo, theGroup);
        }

        public RemoveViewTask CreateRemoveViewTask(LayoutItemDto removeItem, FolderViewFrameDto theGroup)
        {
            return new RemoveViewTask(RemoteServer, removeItem, theGroup);
        }

        public ModifyViewTask CreateModifyViewTask(ViewFrameDto group)
        {
            return new ModifyViewTask(RemoteServer, group);
        }

        public MoveLayoutItemBeforeTask CreateMoveLayoutItemBeforeTask(ViewGroupLayoutItemDto sourceLayoutItemDto, ViewGroupLayoutItemDto targetLayoutItemDto)
        {
            return new MoveLayoutItemBeforeTask(RemoteServer, sourceLayoutItemDto, targetLayoutItemDto);
        }

        public DownloadMapImageDataTask CreateDownloadMapImageDataTask(MapImageDto mapImageDto)
        {
            return new DownloadMapImageDataTask(RemoteServer, mapImageDto);
        }

        /// <summary>
        /// Creates a new task to upload an image. This can be used to create maps, photos and image frames.  
        /// </summary>
        /// <param name="filePath">The path of the image file </param>
        public UploadMapImageTask CreateUploadMapImageTask(string filePath)
        {
            // The file path is handed to the task unchanged; no check on the path or the file is
            // made here.
            return new UploadMapImageTask(RemoteServer, filePath);
        }

        /// <summary>
        /// Derived classes may override this; the base version logs the server id and forwards the
        /// same event arguments with this service as sender.
        /// </summary>
        protected virtual void OnViewEvent(ViewEventArgs e)
        {
            Log.Debug("OnViewEvent - " + serverId);
            ViewEvent(this, e);
        }
    }
}
