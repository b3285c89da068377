namespace Client.Views.Services
{
    using System.Collections.Generic;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;
    using Client.Views.Data;

    /// <summary>
    /// Builds layout items for a single server.
    /// </summary>
    public interface IViewFrameService
    {
        /// <summary>
        /// Create a layout item from cameras.
        /// </summary>
        /// <param name="serverId">The server.</param>
        /// <param name="cameraIds">The cameras.</param>
        LayoutItem CreateLayoutItem(ServerId serverId, IEnumerable<CameraId> cameraIds);

        /// <summary>
        /// Create a layout item from ViewFrames.
        /// </summary>
        /// <param name="serverId">The server.</param>
        /// <param name="viewFrames">The viewFrames.</param>
        LayoutItem CreateLayoutItem(ServerId serverId, IReadOnlyCollection<ViewFrame> viewFrames);
    }
}
