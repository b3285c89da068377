using System;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Video.Ptz;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Live view controls: the PTZ commands of a tile's camera.
    /// </summary>
    public class LiveControlsTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000005"));

        [Fact]
        public async Task PtzService_AfterAnotherCameraIsDeleted_StillMovesACamera()
        {
            EventHandler<CamerasDeletedEventArgs> cameraDeleted = null;
            var cameraCache = Fake<ICameraCacheService>.Create((name, args) =>
            {
                if (name == "add_CameraDeleted")
                    cameraDeleted = (EventHandler<CamerasDeletedEventArgs>)args[0];
                return null;
            });
            // the server's facade gives up a call whose token is cancelled
            var ptzFacade = Fake<IPtzFacade>.Create((name, args) =>
            {
                foreach (var arg in args)
                    (arg as CancellationToken?)?.ThrowIfCancellationRequested();
                return null;
            });
            var ptzService = new PtzService(ptzFacade, cameraCache);

            cameraDeleted(null, new CamerasDeletedEventArgs(new[] { new CameraModel(4, 1, Server) }));

            Assert.True(await ptzService.TryMoveAsync(new CameraModel(3, 1, Server), Direction.Left, CancellationToken.None));
        }
    }
}
