/*
 * Fetches two things from one server as a background task: the full camera list, and the list
 * returned by GetExistingCamerasWithNoAccessAsync. The worker starts both remote calls before
 * waiting on either. It then copies both results into lists exposed by Cameras and
 * CamerasWithNoAccess, which stay null until the worker succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Video.Cameras;

namespace Client.Common.Cameras.Communication
{
    public class FindAllCamerasTask : AsyncTask
    {
        private IList<CameraDto> cameras;
        private IList<int> camerasWithNoAccess;
        private IRemoteCaller<ICameraFacade> cameraFacade;

        public FindAllCamerasTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            // Cancellation is switched off for this task.
            IsCancelSupported = false;
            cameraFacade = ServiceLocator.Get<IRemoteCaller<ICameraFacade>>();
        }

        public IList<CameraDto> Cameras
        {
            get
            {
                return cameras;
            }
        }

        public IList<int> CamerasWithNoAccess
        {
            get
            {
                return this.camerasWithNoAccess;
            }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            if (!IsCancelPending)
            {
                // Both calls are started before either Result is read, so they run at the same
                // time; reading Result then blocks the worker thread until each one finishes.
                var taskCameras = cameraFacade.CallAsync(f => f.GetAllCameraInfosAsync()).OnServer(RemoteServer.ServerId);
                var taskCamerasWithNoAccess = cameraFacade.CallAsync(f => f.GetExistingCamerasWithNoAccessAsync()).OnServer(RemoteServer.ServerId);

                // A failing call shows up as an AggregateException when its Result is read, and it
                // is returned as the completion error instead of being thrown. If the first call
                // fails, the second result is never read and camerasWithNoAccess keeps its earlier
                // value.
                try
                {
                    this.cameras = taskCameras.Result.ToList();
                    this.camerasWithNoAccess = taskCamerasWithNoAccess.Result.ToList();
                }
                catch (System.AggregateException ex)
                {
                    return new AsyncTaskCompletedEventArgs(ex, false, this);
                }

                return new AsyncTaskCompletedEventArgs(null, false, this);
            }

            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}
